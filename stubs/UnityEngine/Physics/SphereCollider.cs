// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere, radius scaled by the largest axis of the scale.
using System;

namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        internal override PhysicsShape GetShape()
        {
            Vector3 s = transform.lossyScale;
            float k = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            return PhysicsShape.MakeSphere(PhysicsShape.WorldPoint(transform, center), radius * k);
        }
    }
}
