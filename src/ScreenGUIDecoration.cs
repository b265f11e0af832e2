/*
 * Window for browsing, buying and installing kitchen decorations, with one tab per decoration
 * module. On the first Show it reads the modules, spawns a fixed pool of ten choice buttons and
 * builds multicast delegates. After that, every Show only reruns the tab chain for the selected
 * tab. The tab chain records the index, moves the marker, fills the buttons (sandbox or normal
 * variant) and selects a button. Buying chains straight into installing. Installing fades the
 * scene, swaps the decoration and then refreshes the filter and the buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;
using System.Collections.Generic;

public class ScreenGUIDecoration : ScreenGUIWindowBase
{
    [SerializeField] private ScreenGUIButtonOfDecorationChoice prefabDecoBtn;
    [SerializeField] private RectTransform content;
    [SerializeField] private List<RectTransform> tabs;
    [SerializeField] private GameObject selectionMarker;
    [SerializeField] private RawImage     previewImage;
    [SerializeField] private TMPButton    btnBuy;
    [SerializeField] private ButtonSpriteSet sBuyBtnSprites;
    [SerializeField] private UnityEngine.UI.Button    btnFilterOwned;
    [SerializeField] private UnityEngine.UI.Button    btnFilterNotOwned;
    [SerializeField] private TMPro.TextMeshProUGUI tmpPlayerMoneyValue;
    [SerializeField] private TooltipAgent tooltipReceiver;
    public GameObject FirePopUpButtonGB;
    /// <summary>
    /// Null when no visible button is selected; RefreshBuyButton hides the buy button in that case.
    /// </summary>
    private ScreenGUIButtonOfDecorationChoice selectedButton;
    private List<KitchenSceneDecoration> decorationModules;
    private List<KitchenSceneDecoration.DecorationLevel> activeDecorations;
    private bool initialized;
    private List<ScreenGUIButtonOfDecorationChoice> spawnedButtons = new List<ScreenGUIButtonOfDecorationChoice>();
    public bool FilterShowOwned { get; private set; }
    /// <summary>
    /// Reads the module at selectedTabIndex, so it follows whichever tab was shown last.
    /// </summary>
    private KitchenSceneDecoration.DecorationLevel ActiveDecoration { get { return decorationModules[selectedTabIndex].CurrentLevel; } }
    private int ActiveDecorationID { get { return ActiveDecoration.ID; } }
    private KitchenSceneDecoration ActiveModule { get { return decorationModules[selectedTabIndex]; } }

    private int selectedTabIndex;
    /// <summary>
    /// These chains are assigned once in InitView; until then the public *Action methods do nothing
    /// because the delegates are null.
    /// </summary>
    private System.Action<int> onShowTab;
    private System.Action<int> onSwitchFilter;
    private System.Action      onBuy;
    private System.Action      onInstallDecoration;
    private System.Action      onInstallComplete;

    public override void Show()
    {
        // InitView runs its setup only once because of the initialized flag, while PrepareView
        // runs on every Show.
        base.Show();
        InitView();
        PrepareView();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void ShowTabAction(int index)
    {
        if (onShowTab != null)
            onShowTab(index);
    }

    public void BuyAction()
    {
        if (onBuy != null)
            onBuy();
    }

    public void InstallDecorationAction()
    {
        if (onInstallDecoration != null)
            onInstallDecoration();
    }

    public void SwitchFilterAction()
    {
        if (onSwitchFilter != null)
            onSwitchFilter(selectedTabIndex);
        // The filter buttons are refreshed after the chain so they match the toggled
        // FilterShowOwned value.
        RefreshFilterButtons();
    }

    public void DeselectButtonAction()
    {
        // The cast selects the button overload; passing null clears the selection on every button
        // and hides the buy button.
        SelectDecoButton((ScreenGUIButtonOfDecorationChoice)null);
    }

    private void InitView()
    {
        if (initialized)
        {
            return;
        }
        initialized = true;

        // Data must be loaded before the buttons and delegates, because later steps index
        // decorationModules.
        InitData();

        SpawnButtons();
        RefreshFilterButtons();

        SetShowTabAction();
        SetBuyAction();
        SetSwitchFilterAction();
        SetInstallDecorationAction();
    }

    private void PrepareView()
    {
        ShowTabAction(selectedTabIndex);
        RefreshPlayerMoneyValue();
    }

    private void SpawnButtons()
    {
        // The same ten buttons are reused for every tab and filter; hidden ones stay in the list.
        for (int i = 0; i < 10; i++)
        {
            var btn = GameObject.Instantiate<ScreenGUIButtonOfDecorationChoice>(prefabDecoBtn, content);
            // A click passes the clicked button into SelectDecoButton.
            btn.SetClickAction(SelectDecoButton);
            btn.Tooltip.receiver = tooltipReceiver;
            spawnedButtons.Add(btn);
        }
    }

    private void InitData()
    {
        decorationModules = DecorationManager.Me.KitchenSceneDecorations;
        activeDecorations = KitchenSceneSetter.Me.KitchenDecoration.Select(x => x.CurrentLevel).ToList();
        // The view always starts on the owned filter.
        FilterShowOwned = true;
    }

    /// <summary>
    /// Hides every pooled button, then fills them in level order from the first. The owned filter
    /// shows bought levels, all clickable. The other filter shows unbought levels, clickable only
    /// if unlocked.
    /// </summary>
    private void PrepareButtons(int tabIndex)
    {
        foreach (var btn in spawnedButtons)
        {
            btn.gameObject.SetActive(false);
        }
        int btnIndex = 0;

        var levels = decorationModules[tabIndex].levels;

        if (FilterShowOwned)
        {
            foreach (var dec in levels)
            {
                if (DecorationManager.Me.IsDecorationBought(dec.ID))
                {
                    spawnedButtons[btnIndex].gameObject.SetActive(true);
                    spawnedButtons[btnIndex].SetData(dec);
                    spawnedButtons[btnIndex].SetInteractable(true);
                    ++btnIndex;
                }
            }
        }
        else
        {
            foreach (var dec in levels)
            {
                if (!DecorationManager.Me.IsDecorationBought(dec.ID))
                {
                    spawnedButtons[btnIndex].gameObject.SetActive(true);
                    spawnedButtons[btnIndex].SetData(dec);
                    if (DecorationManager.Me.IsDecorationUnlocked(dec.ID))
                    {
                        spawnedButtons[btnIndex].SetInteractable(true);
                    }
                    else
                    {
                        // Finds the first experience-level entry whose decoration list contains
                        // this ID, so the button can show the level that unlocks it.
                        int unlockedAtLevel = Constants.Me.ExperienceLevelsThreshold.FirstOrDefault(x => x.DecorationIDs.Contains(dec.ID)).Level;
                        spawnedButtons[btnIndex].SetInteractable(false, unlockedAtLevel);
                    }
                    ++btnIndex;
                }
            }
        }
    }

    /// <summary>
    /// In sandbox mode every level of the module is shown as clickable regardless of purchase, but
    /// only under the owned filter; with the filter off all buttons stay hidden.
    /// </summary>
    private void PrepareSandboxButtons(int tabIndex)
    {
        foreach (var btn in spawnedButtons)
        {
            btn.gameObject.SetActive(false);
        }
        int btnIndex = 0;

        var levels = decorationModules[tabIndex].levels;

        if (FilterShowOwned)
        {
            foreach (var dec in levels)
            {
                spawnedButtons[btnIndex].gameObject.SetActive(true);
                spawnedButtons[btnIndex].SetData(dec);
                spawnedButtons[btnIndex].SetInteractable(true);
                ++btnIndex;
            }
        }
    }

    private void ShowTab(int index)
    {
        selectedTabIndex = index;
    }

    /// <summary>
    /// tabIndex is ignored; the parameter only makes the method fit the Action&lt;int&gt; chain.
    /// </summary>
    private void SwitchFilter(int tabIndex)
    {
        FilterShowOwned = !FilterShowOwned;
    }

    private void BuyDecoration()
    {
        // The achievement event gets the active module's type.
        DecorationManager.Me.BuyDecoration(selectedButton.Decoration);
        AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.Decoration, ActiveModule.type);
    }

    private void InstallDecoration()
    {
        // GUI and click input stay locked for the whole transition and are released only in the
        // FadeOut callback.
        ScreenGUI.Me.Locked = true;
        KitchenInput.Me.DisableClick();

        // The target level is captured now, so a selection change during the fade does not alter
        // what gets installed.
        KitchenSceneDecoration.DecorationLevel targetLevel = selectedButton.Decoration;

        GUIKitchen.Me.FadeController.FadeIn(0.25f, () =>
        {
            // ActiveModule is read when this callback runs, using the tab index at that moment.
            KitchenSceneSetter.Me.ChangeDecoration(ActiveModule, ActiveModule.DecorationIndex(targetLevel), () =>
            {
                GUIKitchen.Me.FadeController.FadeOut(0.75f, () =>
                {
                    ScreenGUI.Me.Locked = false;
                    KitchenInput.Me.EnableClick();
                });
                // Completion handlers run in the ChangeDecoration callback, not in the FadeOut
                // callback.
                if (onInstallComplete != null) onInstallComplete();
            });
        });
    }

    private void RefreshViewAfterBuying()
    {
        // After an install from the not-owned list, the view flips to the owned list and updates
        // the money text. The flip goes through SwitchFilterAction, so the buttons and the
        // selection are rebuilt as well.
        if (!FilterShowOwned)
        {
            SwitchFilterAction();
            RefreshPlayerMoneyValue();
        }
    }

    private void SetShowTabAction()
    {
        onShowTab = ShowTab;

        // The order of += is the run order: record the tab, move the marker, fill the buttons,
        // then select a button.
        onShowTab += MoveSelectionMarker;
        if(SandboxManager.Me.IsSandBox)
        {
            onShowTab += PrepareSandboxButtons;
        }
        else
        {
            onShowTab += PrepareButtons;
        }
        
        onShowTab += SelectActiveDecoButton;
    }

    private void SetBuyAction()
    {
        onBuy  = BuyDecoration;
        // A purchase immediately continues into installing the same selection.
        onBuy += InstallDecorationAction;
    }

    private void SetSwitchFilterAction()
    {
        onSwitchFilter = SwitchFilter;
        if (SandboxManager.Me.IsSandBox)
        {
            onSwitchFilter += PrepareSandboxButtons;
        }
        else
        {
            onSwitchFilter += PrepareButtons;
        }
        onSwitchFilter += SelectActiveDecoButton;
    }

    private void SetInstallDecorationAction()
    {
        onInstallDecoration  = InstallDecoration;
        onInstallComplete    = RefreshViewAfterBuying;
        onInstallComplete   += RefreshDecoButtons;
    }
    
    private void RefreshBuyButton()
    {
        if (selectedButton == null)
        {
            btnBuy.gameObject.SetActive(false);
            return;
        }
        btnBuy.gameObject.SetActive(true);
        // Listeners are cleared on every refresh, so the button holds at most the one handler
        // added below.
        btnBuy.onClick.RemoveAllListeners();

        // Owned or sandbox items need no purchase. They show "in use" with no handler when they
        // are the module's current level, otherwise "install".
        if (DecorationManager.Me.IsDecorationBought(selectedButton.Decoration.ID) || SandboxManager.Me.IsSandBox)
        {
            btnBuy.interactable        = true;
            btnBuy.image.sprite = sBuyBtnSprites.Selected;
            if (ActiveDecoration == selectedButton.Decoration)
            {
                btnBuy.SetText("ui_deco_inuse", true);
            }
            else
            {
                btnBuy.SetText("ui_deco_install", true);
                btnBuy.onClick.AddListener(InstallDecorationAction);
            }
        }
        else
        {
            // An unowned item can be bought only if it is unlocked and affordable. For example,
            // with cash 500 and a price of 600 the button is disabled with the deselected sprite.
            if (DecorationManager.Me.IsDecorationUnlocked(selectedButton.Decoration.ID) &&
                PlayerStats.Me.Cash             >= selectedButton.Decoration.RealPrice)
            {
                btnBuy.interactable        = true;
                btnBuy.image.sprite = sBuyBtnSprites.Selected;
                btnBuy.onClick.AddListener(BuyAction);
            }
            else
            {
                btnBuy.interactable        = false;
                btnBuy.image.sprite = sBuyBtnSprites.Deselected;
            }
            // Unowned items show the price with the money icon whether or not they can be bought.
            btnBuy.SetText(selectedButton.Decoration.RealPrice + TMPCreator.Me.textIconMoneyWhite, false);
        }
    }

    private void RefreshCameraPreview()
    {
        previewImage.texture = KitchenSceneSetter.Me.GetDecorationSprite(selectedButton.Decoration.TextureName);
    }

    private void RefreshDecoButtons()
    {
        foreach (var btn in spawnedButtons)
        {
            // Marks only the button whose level is the active module's current level.
            btn.SetDecorationActive(btn.Decoration == ActiveModule.CurrentLevel);
        }
    }

    private void RefreshFilterButtons()
    {
        // The button for the filter already in effect is disabled, so only the other filter can be
        // chosen.
        btnFilterOwned.interactable    = !FilterShowOwned;
        btnFilterNotOwned.interactable = FilterShowOwned;
    }

    private void RefreshPlayerMoneyValue()
    {
        tmpPlayerMoneyValue.SetText(PlayerStats.Me.Cash + TMPCreator.Me.textIconMoneyBlue);
    }

    private void SelectDecoButton(ScreenGUIButtonOfDecorationChoice btn)
    {
        foreach (var button in spawnedButtons)
        {
            button.SetSelected(button == btn);
        }

        // A hidden pooled button is treated as no selection, so stale matches from
        // SelectDecoButton(int) come back as null.
        selectedButton = btn != null && btn.gameObject.activeSelf ? btn : null;

        RefreshBuyButton();
        RefreshDecoButtons();
        if (selectedButton != null)
        {
            RefreshCameraPreview();
        }
    }

    private void SelectDecoButton(int ID)
    {
        // Searches all ten pooled buttons, including hidden ones, for the first with this
        // decoration ID.
        SelectDecoButton(spawnedButtons.FirstOrDefault(x => x.Decoration.ID == ID));
    }

    private void SelectActiveDecoButton(int tabIndex)
    {
        // The owned list selects the module's current level; the not-owned list selects the first
        // interactable button in pool order.
        if (FilterShowOwned)
        {
            SelectDecoButton(ActiveDecoration.ID);
        }
        else
        {
            SelectDecoButton(spawnedButtons.FirstOrDefault(x => x.IsInteractable));
        }
    }

    private void MoveSelectionMarker(int tabIndex)
    {
        selectionMarker.transform.SetParent(tabs[tabIndex]);
        // As first sibling the marker is drawn behind the tab's other children, centred at the
        // tab's local origin.
        selectionMarker.transform.SetAsFirstSibling();
        selectionMarker.transform.localPosition = Vector3.zero;
    }
}
