// Stand-in for NobleMuffins.MuffinSlicer.MuffinSliceCommon (Muffin Slicer): plane helpers. A plane is a Vector4 (a, b, c, d) with a*x + b*y + c*z + d = 0; the normal's side is positive.
using UnityEngine;

namespace NobleMuffins.MuffinSlicer
{
    public static class MuffinSliceCommon
    {
        public static Vector4 planeFromPointAndNormal(Vector3 point, Vector3 normal)
        {
            Vector3 n = normal.normalized;
            return new Vector4(n.x, n.y, n.z, -Vector3.Dot(n, point));
        }
    }
}
