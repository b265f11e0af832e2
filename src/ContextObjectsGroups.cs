/// <summary>
/// Groups of context objects as flags; a destination may accept several groups.
/// </summary>
[System.Flags]
public enum ContextObjectsGroups
{
    None = 0,
    Containers = 1
}
