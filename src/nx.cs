/// <summary>
/// Pair of a product group and a quantity, built inside a LINQ query of the hover window.
/// </summary>
public sealed class nx<TGroup, TQuantity>
{
    public TGroup group { get; private set; }
    public TQuantity quantity { get; private set; }

    public nx(TGroup group, TQuantity quantity)
    {
        this.group = group;
        this.quantity = quantity;
    }
}
