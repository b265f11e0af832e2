/// <summary>
/// Kinds of paint brushes; Draw paints stains, the others pick the colour set used.
/// </summary>
public enum BrushType
{
    Draw,
    Paint,
    SmoothPaint,
    MainBrush
}
