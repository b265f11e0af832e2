/// <summary>
/// Work a dish component asks for on its products.
/// </summary>
public enum DishComponentActionType
{
    Cutting
}
