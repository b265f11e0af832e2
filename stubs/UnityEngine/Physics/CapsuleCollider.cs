// Stand-in for UnityEngine.CapsuleCollider (Unity engine): a capsule along a local axis (direction 0 x, 1 y, 2 z).
using System;

namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public int direction { get; set; } = 1;

        internal override PhysicsShape GetShape()
        {
            Vector3 s = transform.lossyScale;
            float sx = Math.Abs(s.x), sy = Math.Abs(s.y), sz = Math.Abs(s.z);
            int dir = direction < 0 || direction > 2 ? 1 : direction;
            float along = dir == 0 ? sx : dir == 1 ? sy : sz;
            float across = dir == 0 ? Math.Max(sy, sz) : dir == 1 ? Math.Max(sx, sz) : Math.Max(sx, sy);
            return PhysicsShape.MakeCapsule(PhysicsShape.WorldPoint(transform, center), PhysicsShape.Q(transform.rotation),
                                            dir, radius * across, height * along);
        }
    }
}
