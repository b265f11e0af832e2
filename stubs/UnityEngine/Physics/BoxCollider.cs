// Stand-in for UnityEngine.BoxCollider (Unity engine): an oriented box, centre and size in local space.
namespace UnityEngine
{
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;

        public Vector3 size { get; set; } = Vector3.one;

        internal override PhysicsShape GetShape()
            => PhysicsShape.MakeBox(PhysicsShape.WorldPoint(transform, center), PhysicsShape.Q(transform.rotation),
                                    PhysicsShape.V(Vector3.Scale(size, transform.lossyScale)) * 0.5f);
    }
}
