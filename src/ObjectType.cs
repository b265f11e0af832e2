/// <summary>
/// Kinds of kitchen objects a quest can ask for.
/// </summary>
public enum ObjectType
{
    Product,
    ProductPart,
    Container,
    MovableTool,
    BoxOfStuff,
    WorkStand,
    UniqueClickable,
    Stack,
    DummyMovable
}
