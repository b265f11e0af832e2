/*
 * Skills window that lists every skill as a spawned item, filters them by tab, and handles
 * upgrades and paid resets. The first Show spawns the items once and builds multicast delegates
 * that chain each action with the refreshes that must follow it. Every Show then applies any
 * pending language change and reapplies the last tab, the points, the selection and the tooltips.
 * UI buttons call the public *Action methods, which invoke those delegates. Before the first Show
 * the delegates are null, so these calls do nothing. A reset costs 1000 × `ResetCount` cash.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUISkills : ScreenGUIWindowBase
{
    #region Public Methods

    /// <summary>
    /// The base Show runs first. InitView only does work the first time, while PrepareView runs on
    /// every opening.
    /// </summary>
    public override void Show()
    {
        base.Show();
        InitView();
        PrepareView();
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Index −1 means the tab that shows all skills. Other indices select skills whose UpgradeLevel
    /// equals the index.
    /// </summary>
    public void ShowTabAction(int index)
    {
        if (onShowTab != null)
        {
            onShowTab(index);
        }
    }

    public void UpgradeAction()
    {
        if (onUpgrade != null)
        {
            onUpgrade();
        }
    }

    public void ResetSkillsAction()
    {
        if (onResetSkills != null)
        {
            onResetSkills();
        }
    }

    public void ShowPopupAction()
    {
        RefreshPopup();

        // Example: with ResetCount 2, at least 2000 cash is needed. With ResetCount 0 the reset is
        // free.
        bool hasEnoughCash = PlayerStats.Me.Cash >= 1000 * LanleTix.Singleton<SkillSystem>.Me.ResetCount;
        // Confirming the popup runs ResetSkillsAction, so the charge and the refreshes happen
        // through the onResetSkills chain.
        resetPopup.Show(ResetSkillsAction, null, hasEnoughCash, true);
    }

    #endregion Public Methods

    #region Private Fields

    [SerializeField] private GUISkillItem prefabSkillItem;
    [SerializeField] private RectTransform rtContent;
    [SerializeField] private List<RectTransform> tabs;
    [SerializeField] private GameObject selectionMarker;

    [SerializeField] private Text txtSkillPointsValue;

    [SerializeField] private Button btnUpgrade;
    [SerializeField] private Button btnReset;

    [SerializeField] private Sprite sCanUpgradeBtn;
    [SerializeField] private Sprite sNoSkillPointsBtn;
    [SerializeField] private Sprite sNoFameBtn;

    [SerializeField] private GUIPopup resetPopup;

    [SerializeField] private TMPPack tmpResetDescription;
    [SerializeField] private GameObject goAdditionalResetInfo;

    [SerializeField] private TooltipTrigger tipUpgrade;
    [SerializeField] private TooltipTrigger tipReset;
    [SerializeField] private TooltipTrigger tipResetAccept;

    private GUISkillItem selectedSkillItem;

    private bool initialized;

    private List<GUISkillItem> spawnedSkillItems = new List<GUISkillItem>();
    private int selectedTabIndex = -1;

    private System.Action<int> onShowTab;
    private System.Action onUpgrade;
    private System.Action onResetSkills;
    private System.Action onLanguageChange;

    #endregion Private Fields

    #region Private Methods

    private void InitView()
    {
        // The guard keeps items from being spawned twice and keeps the language handler from being
        // subscribed more than once.
        if (initialized)
        {
            return;
        }

        initialized = true;

        SetShowTabAction();
        SetUpgradeAction();
        SpawnAllSkillItems();
        SetResetSkillsAction();
        // Unsubscribed in OnDestroy.
        Localization.OnLanguageChange += SetLanguageChangedAction;
    }

    private void PrepareView()
    {
        // Runs first so that a pending language change re-sorts the items before the tab filter
        // and the selection are applied.
        RefreshLocalization();

        ShowTabAction(selectedTabIndex);
        RefreshAvailablePoints();
        SelectSkill(spawnedSkillItems.Where(x => x.gameObject.activeSelf).FirstOrDefault());
        RefreshSkillItems();
        RefreshTooltipTriggers();
    }

    private void ShowAllSkills()
    {
        foreach (var item in spawnedSkillItems)
        {
            item.gameObject.SetActive(true);
        }
    }

    private void ShowSkillsOnLevel(int level)
    {
        foreach (GUISkillItem item in spawnedSkillItems)
        {
            // Tab index is compared against each skill's current UpgradeLevel, so skills move
            // between tabs as they are upgraded.
            item.gameObject.SetActive(item.Skill.UpgradeLevel == level);
        }
    }

    private void SpawnAllSkillItems()
    {
        foreach (var skill in LanleTix.Singleton<SkillSystem>.Me.GetAllSkills())
        {
            // One item per skill, in GetAllSkills order. Clicking an item routes to SelectSkill.
            var skillItem = Instantiate<GUISkillItem>(prefabSkillItem, rtContent);
            skillItem.SetData(skill, true);
            skillItem.SetClickAction(SelectSkill);
            spawnedSkillItems.Add(skillItem);
        }
    }

    private void ShowTab(int index)
    {
        selectedTabIndex = index;

        if (index == -1)
        {
            ShowAllSkills();
        }
        else
        {
            ShowSkillsOnLevel(index);
        }
    }

    private void Upgrade()
    {
        if (selectedSkillItem != null)
        {
            selectedSkillItem.Skill.Upgrade();
        }
    }

    private void ResetSkills()
    {
        PlayerStats.Me.ChangeCash(-1000 * LanleTix.Singleton<SkillSystem>.Me.ResetCount, PlayerStats.CashType.PROFIT);
        LanleTix.Singleton<SkillSystem>.Me.ResetAllSkills();
    }

    private void SetShowTabAction()
    {
        // Order matters: ShowTab sets visibility first, because SelectDefaultSkill picks the first
        // visible item.
        onShowTab = ShowTab;
        onShowTab += MoveSelectionMarker;
        onShowTab += SelectDefaultSkill;
    }

    private void SetUpgradeAction()
    {
        // Upgrade runs first, and then the views refresh. RefreshSkillItems already refreshes the
        // button through SelectSkill, and the later RefreshUpgradeButton repeats that after points
        // change.
        onUpgrade = Upgrade;
        onUpgrade += RefreshSkillItems;
        onUpgrade += RefreshUpgradeButton;
        onUpgrade += RefreshAvailablePoints;
        onUpgrade += RefreshSelectedSkillItemDescription;
        onUpgrade += RefreshTooltipTriggers;
    }

    private void SetResetSkillsAction()
    {
        // ResetSkills runs first so that the points and items shown afterwards reflect the reset
        // state.
        onResetSkills = ResetSkills;
        onResetSkills += RefreshAvailablePoints;
        onResetSkills += RefreshSkillItems;
        onResetSkills += RefreshUpgradeButton;
    }

    /// <summary>
    /// Only records the work to do; the language argument is not used. It runs on the next Show
    /// through RefreshLocalization, and repeated language changes replace the pending work instead
    /// of stacking it.
    /// </summary>
    private void SetLanguageChangedAction(string lang)
    {
        onLanguageChange = RefreshSkillItemsLocalization;
        onLanguageChange += RefreshSkillItemsOrder;
    }

    private void RefreshAvailablePoints()
    {
        txtSkillPointsValue.text = LanleTix.Singleton<SkillSystem>.Me.SkillPoints.ToString();
    }

    private void RefreshSkillItems()
    {
        // Only visible items refresh. Items hidden by the tab filter keep their old view until
        // they are shown and refreshed.
        foreach (var item in spawnedSkillItems.Where(x => x.gameObject.activeSelf))
        {
            item.RefreshSkillItem();
        }

        // Reselecting reapplies the selection marks and updates the upgrade button for the new
        // skill state.
        SelectSkill(selectedSkillItem);
    }

    private void RefreshUpgradeButton()
    {
        if (selectedSkillItem == null)
        {
            btnUpgrade.gameObject.SetActive(false);
            return;
        }

        btnUpgrade.gameObject.SetActive(true);

        // The fame check comes first. After it, points must strictly exceed the current
        // UpgradeLevel: a level-2 skill needs at least 3 points.
        if (PlayerStats.Me.fameLevel >= selectedSkillItem.Skill.MinimalFameLevel)
        {
            if (LanleTix.Singleton<SkillSystem>.Me.SkillPoints > selectedSkillItem.Skill.UpgradeLevel)
            {
                btnUpgrade.interactable = true;
                btnUpgrade.image.sprite = sCanUpgradeBtn;
            }
            else
            {
                btnUpgrade.interactable = false;
                btnUpgrade.image.sprite = sNoSkillPointsBtn;
            }
        }
        else
        {
            btnUpgrade.interactable = false;
            btnUpgrade.image.sprite = sNoFameBtn;
        }
    }

    private void RefreshLocalization()
    {
        if (onLanguageChange == null)
        {
            return;
        }
        // Runs the pending language work once, then clears it so later Shows skip it.
        onLanguageChange();
        onLanguageChange = null;
    }

    private void RefreshSkillItemsLocalization()
    {
        foreach (var skillItem in spawnedSkillItems)
        {
            skillItem.RefreshLocalization();
        }
    }

    private void RefreshSelectedSkillItemDescription()
    {
        selectedSkillItem.RefreshLocalization();
    }

    private void RefreshSkillItemsOrder()
    {
        // Sorted by minimal fame level, then by name. Setting sibling indices makes the layout
        // order match the list.
        spawnedSkillItems = spawnedSkillItems
            .OrderBy(x => x.Skill.MinimalFameLevel)
            .ThenBy(x => x.Skill.name)
            .ToList();

        for (int i = 0; i < spawnedSkillItems.Count; i++)
        {
            spawnedSkillItems[i].transform.SetSiblingIndex(i);
        }
    }

    private void RefreshPopup()
    {
        string description;

        // In sandbox mode only the general reset text is shown. Otherwise [X] is replaced with the
        // cash cost and [C] with the money icon.
        if (LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
        {
            goAdditionalResetInfo.SetActive(false);
            description = Localization.Get("skills_reset_description2");
        }
        else
        {
            goAdditionalResetInfo.SetActive(true);
            string moneyForReset = (1000 * LanleTix.Singleton<SkillSystem>.Me.ResetCount).ToString();
            description = Localization.Get("skills_reset_description1").Replace("[X]", moneyForReset).Replace("[C]", TMPCreator.Me.textIconMoney);
            description = description + "\n" + Localization.Get("skills_reset_description2");
        }

        tmpResetDescription.SetTextID(description);
    }

    private void RefreshTooltipTriggers()
    {
        // Each tooltip is enabled only while its action is unavailable. This relies on
        // RefreshUpgradeButton having already set `interactable`.
        tipUpgrade.enabled = !btnUpgrade.interactable;
        btnReset.interactable = LanleTix.Singleton<SkillSystem>.Me.GetSpentSkillPoints() > 0;
        tipReset.enabled = !btnReset.interactable;
        // The accept tooltip stays on while cash is below 1000 × ResetCount, matching the check in
        // ShowPopupAction.
        tipResetAccept.enabled = PlayerStats.Me.Cash < 1000 * LanleTix.Singleton<SkillSystem>.Me.ResetCount;
    }

    /// <summary>
    /// A null item clears every selection mark and hides the upgrade button.
    /// </summary>
    private void SelectSkill(GUISkillItem skillItem)
    {
        foreach (var item in spawnedSkillItems)
        {
            item.SetSelected(item == skillItem);
        }

        selectedSkillItem = skillItem;

        RefreshUpgradeButton();
    }

    private void SelectDefaultSkill(int tabIndex)
    {
        SelectSkill(spawnedSkillItems.Where(x => x.gameObject.activeSelf).FirstOrDefault());
    }

    private void MoveSelectionMarker(int tabIndex)
    {
        // Tabs are offset by one so that tab −1 (all skills) maps to tabs[0] and level 0 maps to
        // tabs[1].
        selectionMarker.transform.SetParent(tabs[tabIndex + 1]);
        selectionMarker.transform.SetAsFirstSibling();
        selectionMarker.transform.localPosition = Vector3.zero;
    }

    private void OnDestroy()
    {
        Localization.OnLanguageChange -= SetLanguageChangedAction;
    }

    #endregion Private Methods
}
