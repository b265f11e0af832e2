// Stand-in for UnityEngine.AI.NavMesh (Unity engine): no mesh is baked here, so the whole world counts as walkable.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        // Every point lies on the (flat, everywhere) navigation mesh: the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }
    }
}
