/*
 * Skill upgrade window that lists each accessible skill as an item, so the player can pick one and
 * upgrade it. Opening the window wires the exit and upgrade actions once, then respawns the items,
 * chains explicit up and down pad navigation between them, selects the first item and shows the
 * point count. The upgrade action runs the upgrade, point refresh, item refresh and description
 * refresh in that order, so the screen shows the state after the upgrade. Selecting an item also
 * moves the content so the item stays between the top and bottom markers. With a joystick,
 * AltClick upgrades and RightClick exits while the window is fully visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

public class GuiSkillScreen : GUIGenericWindow
{
    [SerializeField]
    private GUISkillItem prefabSkillItem;

    [SerializeField]
    private RectTransform content;

    [SerializeField]
    private RectTransform viewport;

    [SerializeField]
    private Text txtSkillPoints;

    [SerializeField]
    private TMPPack tmpNextBtn;

    [SerializeField]
    private RectTransform rtTop;

    [SerializeField]
    private RectTransform rtBottom;

    private List<GUISkillItem> spawnedSkillItems = new List<GUISkillItem>();
    private GUISkillItem selectedSkill;

    private System.Action onExitView;
    private System.Action onSkillUpgrade;

    private bool initialized;

    /// <summary>
    /// Requires at least one skill point and at least one accessible skill.
    /// </summary>
    public override bool CanBeShown
    {
        get
        {
            return SkillSystem.Me.SkillPoints > 0 && SkillSystem.Me.GetAllAccessibleSkills().Count > 0;
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Init runs before PrepareView so the actions exist; it does work only on the first open.
        Init();
        PrepareView();
    }

    public void UpgradeSkillAction()
    {
        if (onSkillUpgrade != null)
            onSkillUpgrade();
    }

    public void ExitViewAction()
    {
        if (onExitView != null)
            onExitView();
    }

    private void Init()
    {
        if (initialized)
            return;
        initialized = true;

        SetExitAction();
        SetUpgradeAction();
    }

    private void SetExitAction()
    {
        onExitView = CloseWindow;
    }

    /// <summary>
    /// These handlers form a multicast delegate that runs in the order they were added, so points,
    /// items and the description refresh after Upgrade.
    /// </summary>
    private void SetUpgradeAction()
    {
        onSkillUpgrade = UpgradeSkill;
        onSkillUpgrade += RefreshAvailablePoints;
        onSkillUpgrade += RefreshSkillItems;
        onSkillUpgrade += RefreshSelectedSkillItemDescription;
    }

    private void PrepareView()
    {
        SpawnSkillItems();
        SetPadNavigation();
        SelectDefaultSkill();
        RefreshAvailablePoints();

        // The next button reads choose recipes when the recipe unlock window should show, and next
        // day otherwise; both are followed by an arrow icon.
        tmpNextBtn.SetTextID(Singleton<UnlockRecipeAtEndDayManager>.Me.ShouldShowWindow()? Localization.Get("ui_choose_recipes") + TMPCreator.Me.textIconArrow :  Localization.Get("ui_next_day") + TMPCreator.Me.textIconArrow);
    }

    private void SpawnSkillItems()
    {
        // Old items are destroyed on every open. Destroy is deferred to the end of the frame, but
        // the list is cleared at once, so no old item takes part in navigation.
        foreach (GUISkillItem skillItem in spawnedSkillItems)
        {
            Destroy(skillItem.gameObject);
        }
        spawnedSkillItems.Clear();

        var skillList = SkillSystem.Me.GetAllAccessibleSkills();

        foreach (var skill in skillList)
        {
            var skillItem = Instantiate(prefabSkillItem, content);
            skillItem.SetData(skill, false);
            // Clicking an item routes to SelectSkill.
            skillItem.SetClickAction(SelectSkill);
            spawnedSkillItems.Add(skillItem);
        }
    }

    private void SetPadNavigation()
    {
        // Explicit mode with only up and down set: the first item has no up target and the last
        // has no down target, so navigation stops at the ends instead of wrapping. Left and right
        // lead nowhere.
        for (int i = 0; i < spawnedSkillItems.Count; i++)
        {
            Navigation buttonNavigation = new Navigation();
            buttonNavigation.mode = Navigation.Mode.Explicit;

            if (i - 1 >= 0)
            {
                buttonNavigation.selectOnUp = spawnedSkillItems[i - 1].MyButton;
            }

            if (i + 1 < spawnedSkillItems.Count)
            {
                buttonNavigation.selectOnDown = spawnedSkillItems[i + 1].MyButton;
            }
            spawnedSkillItems[i].MyButton.navigation = buttonNavigation;
        }
    }

    private void SelectDefaultSkill()
    {
        SelectSkill(spawnedSkillItems[0]);
        // Also sets the event system selection, so the gamepad starts on the first item.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(spawnedSkillItems[0].gameObject);
    }

    private void RefreshAvailablePoints()
    {
        txtSkillPoints.text = SkillSystem.Me.SkillPoints.ToString();
    }

    private void RefreshSkillItems()
    {
        foreach (var skillItem in spawnedSkillItems)
        {
            skillItem.RefreshSkillItem();
        }

        // Reselects the same item so its highlight and the scroll position match the refreshed
        // items.
        SelectSkill(selectedSkill);
    }

    private void RefreshSelectedSkillItemDescription()
    {
        selectedSkill.RefreshLocalization();
    }

    private void SelectSkill(GUISkillItem skillItem)
    {
        foreach (var item in spawnedSkillItems)
        {
            item.SetSelected(item == skillItem);
        }

        selectedSkill = skillItem;
        UpdateScrollView(selectedSkill.RTTop, selectedSkill.RTBottom);
    }

    /// <summary>
    /// Moves the content vertically so the item's edges lie inside the marker transforms, with a
    /// 10-unit tolerance. For example, if the item's bottom is 30 units below rtBottom, underScroll
    /// is -30 and the content moves up 30. The bottom is checked first, so if both edges overflow,
    /// only the bottom is corrected.
    /// </summary>
    private void UpdateScrollView(RectTransform top, RectTransform bottom)
    {
        float underScroll = bottom.position.y - rtBottom.position.y;
        float upperScroll = top.position.y - rtTop.position.y;
        if (underScroll < -10)
        {
            content.transform.Translate(new Vector3(0, -underScroll));
        }
        else if (upperScroll > 10f)
        {
            content.transform.Translate(new Vector3(0, -upperScroll));
        }
    }
    private void UpgradeSkill()
    {
        // Does nothing when no skill is selected.
        if (selectedSkill != null)
        {
            selectedSkill.Skill.Upgrade();
        }
    }

    void Update()
    {
        // Joystick buttons are ignored while the window is not fully visible.
        if (FullyVisible)
        {
            if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
            {
                UpgradeSkillAction();
            }
            else if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.JOYSTICK))
            {
                ExitViewAction();
            }
        }
    }
}
