/*
 * A window that builds a vertical list of buttons from one template and closes on right click.
 * SpawnButton adds each button under the grid and links it to the button before it with explicit
 * up/down navigation, so the list can be walked with a gamepad or keyboard. CreateSnakeConnection
 * can then join the two ends so navigation wraps around. Clear destroys every spawned button and
 * empties the list, so a fresh list starts again from the single-button case.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIBasicListWindow : GUIGenericWindow
{
    [SerializeField]
    protected GUIBasicButton buttonTemplate;
    [SerializeField]
    protected Transform grid;
    [SerializeField]
    protected List<GUIBasicButton> buttons;

    /// <summary>
    /// Polls right click on both input libraries every frame; subclasses can override OnRightClick
    /// to do something other than closing.
    /// </summary>
    protected virtual void Update()
    {
        if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
        {
            OnRightClick();
        }
    }

    protected virtual void OnRightClick()
    {
        CloseWindow();
    }

    public void Clear()
    {
        foreach (var button in buttons)
        {
            Destroy(button.gameObject);
        }

        buttons.Clear();
    }

    public GUIBasicButton SpawnButton(string label, UnityEngine.Events.UnityAction a)
    {
        GUIBasicButton button = Instantiate(buttonTemplate).GetComponent<GUIBasicButton>();
        button.Label = label;
        button.Button.onClick.AddListener(a);
        button.transform.SetParent(grid, false);

        // Navigation is a struct, so the previous button's settings are copied, edited and
        // assigned back. The new button points up to the old last button, and the old last button
        // points down to the new one.
        if (buttons.Count > 0)
        {
            Navigation nTemp = new Navigation();
            nTemp.mode = Navigation.Mode.Explicit;

            GUIBasicButton lastBtn = buttons[buttons.Count - 1];

            nTemp.selectOnUp = lastBtn.Button;

            Navigation nTemp2 = lastBtn.Button.navigation;
            nTemp2.mode = Navigation.Mode.Explicit;
            nTemp2.selectOnDown = button.Button;

            button.Button.navigation = nTemp;
            lastBtn.Button.navigation = nTemp2;
        }
        else
        {
            // A lone button gets no navigation until a second button is spawned and switches it to
            // Explicit.
            Navigation nTemp = new Navigation();
            nTemp.mode = Navigation.Mode.None;
            button.Button.navigation = nTemp;
        }

        buttons.Add(button);

        return button;
    }

    public bool SelectFirstButton()
    {
        if (buttons.Count > 0)
        {
            buttons[0].Button.Select();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Call this after the last SpawnButton. A later spawn moves the end of the list, but the first
    /// button would still point up to the old last one.
    /// </summary>
    public void CreateSnakeConnection()
    {
        if (buttons.Count == 0) return;

        GUIBasicButton firstBtn = buttons[0];
        GUIBasicButton lastBtn = buttons[buttons.Count - 1];

        Navigation nFirst = firstBtn.Button.navigation;
        Navigation nLast = lastBtn.Button.navigation;

        nFirst.selectOnUp = lastBtn.Button;
        firstBtn.Button.navigation = nFirst;

        nLast.selectOnDown = firstBtn.Button;
        lastBtn.Button.navigation = nLast;
    }
}
