/// <summary>
/// Kinds of places a movable may go; spawn points list the kinds they accept and movables the
/// kinds they are. Any accepts everything, UniqueID accepts only listed unique ids.
/// </summary>
public enum MovableDestination
{
    Any,
    Movables,
    Products,
    Products_Raw,
    Containers,
    Containers_Bake,
    Containers_Mixer,
    Containers_Frier,
    Tools,
    UniqueID
}
