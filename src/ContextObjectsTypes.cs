/// <summary>
/// Kinds of objects the context controls know; Blank is a rule's empty tool.
/// </summary>
public enum ContextObjectsTypes
{
    Blank,
    Knife,
    Spatula,
    Fluids,
    Spices,
    Blender,
    ProductPart,
    HotPlate,
    Grill,
    Fork,
    Sink,
    Sponge
}
