/// <summary>
/// What the pathfinding grid draws as gizmos; flags combine.
/// </summary>
[System.Flags]
public enum GridGizmosDebugMode
{
    None = 0,
    WalkableDebug = 1,
    UnwalkableDebug = 2,
    PenaltyDebug = 4
}
