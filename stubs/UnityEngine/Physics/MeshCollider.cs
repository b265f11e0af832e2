// Stand-in for UnityEngine.MeshCollider (Unity engine): the mesh is taken as its bounds box (a unit box when there is no mesh or it is empty).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }

        public Mesh sharedMesh { get; set; }

        internal override PhysicsShape GetShape()
        {
            Vector3 c = Vector3.zero, size = Vector3.one;
            if (sharedMesh != null)
            {
                Bounds b = sharedMesh.bounds;
                if (b.size != Vector3.zero) { c = b.center; size = b.size; }
            }
            return PhysicsShape.MakeBox(PhysicsShape.WorldPoint(transform, c), PhysicsShape.Q(transform.rotation),
                                        PhysicsShape.V(Vector3.Scale(size, transform.lossyScale)) * 0.5f);
        }
    }
}
