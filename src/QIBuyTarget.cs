/// <summary>
/// What a buy quest asks the player to buy.
/// </summary>
public enum QIBuyTarget
{
    Container,
    Product,
    Tool
}
