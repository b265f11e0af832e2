/*
 * Window base whose visibility is its GameObject's active state. Subclasses extend Show or Hide,
 * and Toggle picks one by the current state.
 */
using UnityEngine;

public class ScreenGUIWindowBase : MonoBehaviour, ISimpleHideable
{
    public bool IsActive => gameObject.activeSelf;

    public virtual bool CanHide => true;

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public void Toggle()
    {
        if (IsActive)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }
}
