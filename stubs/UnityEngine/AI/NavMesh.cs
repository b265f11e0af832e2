// Stand-in for UnityEngine.AI.NavMesh (Unity engine): no mesh is baked here, so the whole world counts as walkable.
namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static float avoidancePredictionTime { get; set; } = 2f;
        public static int pathfindingIterationsPerFrame { get; set; } = 100;

        // Every point lies on the (flat, everywhere) navigation mesh: the nearest point is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }

        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, normal = Vector3.up, distance = Vector3.Distance(sourcePosition, targetPosition), mask = areaMask, hit = false };
            return false;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.Set(new[] { sourcePosition, targetPosition });
            return true;
        }

        public static int GetAreaFromName(string areaName) { return areaName == "Walkable" ? 0 : -1; }
    }
}
