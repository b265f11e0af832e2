/// <summary>
/// A screen element that can be shown and hidden.
/// </summary>
public interface ISimpleHideable
{
    void Show();

    void Hide();
}
