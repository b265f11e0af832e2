/// <summary>
/// Something the player can click, hold, scroll over and hover; Clickable implements it.
/// </summary>
public interface IClickable
{
    void OnLeftClick();

    void OnRightClick();

    bool OnLeftHold();

    bool OnRightHold();

    void OnHover(bool over, bool beforeClick, bool LookForRange = true);

    bool OnScroll(bool next);
}
