/*
 * Lets the player pick one perk, or skill points instead, when the skill system allows it. Each
 * opening rebuilds one card per unlockable perk after the fixed skill-points card, wires gamepad
 * navigation as a two-column grid, selects the skill-points card and scrolls the chosen card into
 * view. Leaving through BuyAndExitViewAction, or the joystick alternate button while fully
 * visible, closes the window, records the choice and clears CanUnlockPerk.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

public class GuiPerksScreen : GUIGenericWindow
{
    [Header("GUI Perks Screen")]
    [SerializeField] private GUIPerkItem prefabPerkItem;
    [SerializeField] private RectTransform content;
    [SerializeField] private RectTransform viewport;
    [SerializeField] private RectTransform rtBottom;
    [SerializeField] private RectTransform rtTop;

    [Header("Skillpoints perk data")]
    [SerializeField] private GUIPerkItem skillpointsPerk;
    [SerializeField] private Sprite spIcon;
    [SerializeField] private string spLocalizationKey;

    private GUIPerkItem selectedPerk;
    private System.Action onExitView;

    private bool initialized;

    /// <summary>
    /// The base OpenWindow returns without showing anything unless the skill system reports that a
    /// perk can be unlocked.
    /// </summary>
    public override bool CanBeShown => Singleton<SkillSystem>.Me.CanUnlockPerk;

    List<GUIPerkItem> spawnedPerkItems = new List<GUIPerkItem>();

    public override void OpenWindow()
    {
        base.OpenWindow();
        Init();
        PrepareView();
    }

    void Init()
    {
        if (initialized)
            return;

        initialized = true;

        SetSkillpointsPerk();
        SetExitAction();
    }

    private void SetExitAction()
    {
        // Delegates run in the order added: CloseWindow starts the close first, then BuyPerk
        // records selectedPerk.
        onExitView = CloseWindow;
        onExitView += BuyPerk;
    }

    void SetSkillpointsPerk()
    {
        skillpointsPerk.SetClickAction(SelectPerk);
        skillpointsPerk.SetData(spIcon, spLocalizationKey, spLocalizationKey + "_desc");
    }

    void PrepareView()
    {
        SpawnPerkItems();
        SetPadNavigation();
        SelectDefaultPerk();
    }

    void SpawnPerkItems()
    {
        // Cards from the previous opening are destroyed first, so the list reflects the perks
        // available now.
        foreach (var item in spawnedPerkItems)
            Destroy(item.gameObject);

        spawnedPerkItems.Clear();

        foreach (var perk in Singleton<SkillSystem>.Me.GetAllAvailbleToUnlockPerks())
        {
            var instance = Instantiate(prefabPerkItem, content);
            instance.SetData(perk);
            instance.SetClickAction(SelectPerk);

            spawnedPerkItems.Add(instance);
        }
    }

    void SetPadNavigation()
    {
        List<GUIPerkItem> items = new List<GUIPerkItem>();
        items.Add(skillpointsPerk);
        items.AddRange(spawnedPerkItems);

        // Cards form a two-column grid in list order, skill points first: left and right step by
        // one, up and down by two. With five cards, card 2 goes right to 3, down to 4, left to 1
        // and up to 0.
        for (int i = 0; i < items.Count; i++)
        {
            Navigation n = new Navigation();            
            n.mode = Navigation.Mode.Explicit;

            if (i + 1 < items.Count)
                n.selectOnRight = items[i + 1].MyButton;

            if (i + 2 < items.Count)
                n.selectOnDown = items[i + 2].MyButton;

            if (i - 1 >= 0)
                n.selectOnLeft = items[i - 1].MyButton;

            if (i - 2 >= 0)
                n.selectOnUp = items[i - 2].MyButton;

            items[i].MyButton.navigation = n;
        }
    }

    void SelectDefaultPerk()
    {
        SelectPerk(skillpointsPerk);
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(skillpointsPerk.gameObject);
    }

    void SelectPerk(GUIPerkItem perkItem)
    {
        foreach (var item in spawnedPerkItems)
            item.SetSelected(item == perkItem);

        skillpointsPerk.SetSelected(skillpointsPerk == perkItem);

        selectedPerk = perkItem;

        UpdateScrollView(selectedPerk.RTTop, selectedPerk.RTBottom);
    }

    void UpdateScrollView(RectTransform top, RectTransform bottom)
    {
        // World-space distances to the rtBottom and rtTop markers, with a 10-unit tolerance: an
        // item bottom at y 40 against a marker at 100 gives −60, and content moves up 60.
        float bottomDown = bottom.position.y - rtBottom.position.y;
        float topUp = top.position.y - rtTop.position.y;

        if (bottomDown < -10)
            content.transform.Translate(new Vector3(0, -bottomDown));
        else if (topUp > 10)
            content.transform.Translate(new Vector3(0, -topUp));
    }

    void BuyPerk()
    {
        if (selectedPerk != skillpointsPerk)
        {
            selectedPerk.Perk.Unlock();
            Singleton<SkillSystem>.Me.SaveBoughtPerkID(selectedPerk.Perk.ID);
        }
        else
        {
            Singleton<SkillSystem>.Me.SkipChoosePerk();
            // SkillpointsPerkID is what gets saved when the skill-points option is taken instead of a perk.
            Singleton<SkillSystem>.Me.SaveBoughtPerkID(SkillSystem.SkillpointsPerkID);
        }

        // CanBeShown stays false from here until the skill system sets this again.
        Singleton<SkillSystem>.Me.CanUnlockPerk = false;
    }

    public void BuyAndExitViewAction()
    {
        if(onExitView != null)
            onExitView();
    }

    private void Update()
    {
        // Input is ignored while hidden or fading in or out.
        if (!FullyVisible)
            return;

        if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
        {
            BuyAndExitViewAction();
        }

    }
}
