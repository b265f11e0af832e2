/// <summary>
/// Kinds of liquid with their own surface settings (FluidData).
/// </summary>
public enum FluidType
{
    Water,
    Oil,
    Soup,
    Cream
}
