/// <summary>
/// Pair of a product group and a quantity, built inside a LINQ query of the hover window.
/// </summary>
public sealed class ProductGroupQuantityPair<TGroup, TQuantity>
{
    public TGroup group { get; private set; }
    public TQuantity quantity { get; private set; }

    public ProductGroupQuantityPair(TGroup group, TQuantity quantity)
    {
        this.group = group;
        this.quantity = quantity;
    }
}
