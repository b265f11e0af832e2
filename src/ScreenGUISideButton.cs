/*
 * Menu button that, on Click, passes itself to a callback set by Init and then shows its target
 * window if one is set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ScreenGUISideButton : MonoBehaviour
{
    [SerializeField] private ScreenGUIWindowBase targetWindow;
    [SerializeField] private GameObject buttonHightlight;
    private Button button;
    private Action<ScreenGUISideButton> onClick;
    
    private void Awake()
    {
        button = GetComponent<Button>();
    }

    public void Init(Action<ScreenGUISideButton> action)
    {
        onClick = action;
        // The caller's callback runs before ShowWindow, and a later Init replaces both.
        onClick += ShowWindow;
    }

    private void ShowWindow(ScreenGUISideButton btn)
    {
        if (targetWindow != null)
        {
        ScreenGUI.Me.ShowOneWindow(targetWindow);
        }
    }

    public void SetSelected(bool selected)
    {
        buttonHightlight.SetActive(selected);
    }

    public void Click()
    {
        // Does nothing until Init has run.
        onClick?.Invoke(this);
    }
}
