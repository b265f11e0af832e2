/// <summary>
/// Result of checking whether a movable may move to a spawn point; Ok allows it.
/// </summary>
public enum MoveCode
{
    Ok,
    IsMovingAlready,
    SpawnPoint_Destination_Null,
    SpawnPoint_FreeSpace,
    SpawnPoint_UniqueId_BLOCKED,
    SpawnPoint_UniqueId,
    SpawnPoint_Destination,
    SpawnPoint_Function
}
