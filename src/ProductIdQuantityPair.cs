/// <summary>
/// Pair of a product id and a quantity, built inside a LINQ query of the cook school checks.
/// </summary>
public sealed class ProductIdQuantityPair<TProductID, TQuantity>
{
    public TProductID productID { get; private set; }
    public TQuantity quantity { get; private set; }

    public ProductIdQuantityPair(TProductID productID, TQuantity quantity)
    {
        this.productID = productID;
        this.quantity = quantity;
    }
}
