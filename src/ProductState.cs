/// <summary>
/// State a product is in or must be brought to (whole or cut).
/// </summary>
public enum ProductState
{
    Whole,
    Cut
}
