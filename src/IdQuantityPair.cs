/// <summary>
/// Pair of a product id and a quantity, built inside a LINQ query of the cook school checks.
/// </summary>
public sealed class IdQuantityPair<TID, TQuantity>
{
    public TID id { get; private set; }
    public TQuantity quantity { get; private set; }

    public IdQuantityPair(TID id, TQuantity quantity)
    {
        this.id = id;
        this.quantity = quantity;
    }
}
