/// <summary>
/// Pair of a product id and a quantity, built inside a LINQ query of the cook school checks.
/// </summary>
public sealed class jd<TProductID, TQuantity>
{
    public TProductID productID { get; private set; }
    public TQuantity quantity { get; private set; }

    public jd(TProductID productID, TQuantity quantity)
    {
        this.productID = productID;
        this.quantity = quantity;
    }
}
