/// <summary>
/// A button the tutorial can highlight.
/// </summary>
public interface IHighlightable
{
    void Highlight(bool on);
}
