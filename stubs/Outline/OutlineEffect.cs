// Stand-in for cakeslice.OutlineEffect (Outline effect): the camera effect's settings, held.
using UnityEngine;

namespace cakeslice
{
    public class OutlineEffect : MonoBehaviour
    {
        public float alphaCutoff = 0.5f;
    }
}
