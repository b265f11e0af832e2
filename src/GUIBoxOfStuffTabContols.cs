/*
 * Drives the tab strip of the shop window in one of two modes: store tabs or plate styles. Clicks
 * arrive through React, and joystick scroll buttons step left or right, wrapping at the ends; both
 * routes end in the same show methods, which tell the window what to display, move the highlight
 * and record CurrentTab. In store mode the window is asked to save the selected row before the
 * switch and to restore the target tab's row afterwards. Plate tabs are passed to the window with
 * an offset of 2, and HighlightPlateStyleById removes that offset again.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Random = System.Random;


public class GUIBoxOfStuffTabContols : MonoBehaviour
{
    public enum TabsType { Store, Plates }
    public TabsType Mode;

    public GUIBoxOfStuff window;
    int _currentTab;

    public Button leftButton, rightButton;
    public Sprite buttonActiveSprite;
    public Sprite buttonInactiveSprite;

    [SerializeField]
    List<GameObject> tabHighlights = new List<GameObject>();

    [HideInInspector]
    public int tabCount { get { return tabHighlights.Count; } }

    public int CurrentTab
    {
        get { return _currentTab; }
        private set { _currentTab = value; }
    }

    private void Update()
    {
        // Pad tab switching is ignored entirely until the player has this ability.
        if (!Player.Me.HasAbilityForSchool(PlayerActionAbility.ShopPadSwitchTabs)) return;

        if (JoyfulInput.GetButtonDown("ScrollDown", InputLibraryType.JOYSTICK))
        {
            SwitchRight();
        }
        else if (JoyfulInput.GetButtonDown("ScrollUp", InputLibraryType.JOYSTICK))
        {
            SwitchLeft();
        }
    }

    public void SwitchRight()
    {
        if(Mode == TabsType.Store)
        {
            // Wraps forward: with 4 tabs, moving right from tab 3 gives (3 + 1) % 4 = 0.
            ShowStoreTabByNumber((CurrentTab + 1) % tabCount);
        }
        else
        {
            ShowPlateStyleByNumber((CurrentTab + 1) % tabCount);
        }
        StartCoroutine(HighlightPressedButton(rightButton));
    }

    public void SwitchLeft()
    {
        if (Mode == TabsType.Store)
        {
            // Wraps backward: from tab 0 with 4 tabs this goes to tab 3.
            ShowStoreTabByNumber(CurrentTab == 0 ? tabCount - 1 : CurrentTab - 1);
        }
        else
        {
            ShowPlateStyleByNumber(CurrentTab == 0 ? tabCount - 1 : CurrentTab - 1);
        }
        StartCoroutine(HighlightPressedButton(leftButton));
    }
    /// <summary>
    /// Shows the pressed sprite for 0.2 s of real time, so the flash still ends while game time is
    /// scaled or stopped.
    /// </summary>
    private IEnumerator HighlightPressedButton(Button b)
    {
        if (b && b.image)
        {
            b.image.sprite = buttonActiveSprite;
            yield return new WaitForSecondsRealtime(.2f);
            b.image.sprite = buttonInactiveSprite;
        }
    }

    public void React(int id)
    {
        if (Mode == TabsType.Store)
        {
            ShowStoreTabByNumber(id);
        }
        else
        {
            ShowPlateStyleByNumber(id);
        }
    }

    public void ShowStoreTabByNumber(int id)
    {
        // Saved before the switch so the current tab's row can be restored when the player comes
        // back to it.
        window.SaveCurrentRowSelectionForStoreTab();

        switch (id)
        {
            case 0:
                window.ShowProducts();
                break;
            case 1:
                window.ShowSpices();
                break;
            case 2:
                window.ShowLiquids();
                break;
            case 3:
                window.ShowUtensils();
                break;
        }

        SetHighlight(id);
        CurrentTab = id;

        window.FocusOnPreviouslySelectedRowInStoreTab();
    }

    public void ShowPlateStyleByNumber(int id)
    {
        // Plate tab n becomes checkout id n + 2; tab 1 opens checkout 3.
        window.ShowCheckout(id+2);
        CurrentTab = id;
        SetHighlight(id);
    }

    /// <summary>
    /// Takes the window's checkout id, so checkout 3 highlights tab 1; CurrentTab is left
    /// unchanged.
    /// </summary>
    public void HighlightPlateStyleById(int id)
    {
        SetHighlight(id-2);
    }

    void SetHighlight(int index)
    {
        for(int i = 0; i < tabHighlights.Count; i++)
        {
            tabHighlights[i].SetActive(i == index);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
