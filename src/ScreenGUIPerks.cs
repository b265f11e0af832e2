/*
 * Builds the perk window each time it is shown by running InitView, PrepareView and
 * RefreshLocalization in that order. In sandbox mode, each sandbox-enabled perk is spawned once as
 * a toggleable item. In normal mode, the list is rebuilt whenever the bought-perk count differs
 * from the last build: bought perks come first, then locked placeholders for the remaining
 * perk-unlocking levels. ToggleViewElements then switches the scroll bar, mask, info panel and
 * scroll height between the two layouts.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class ScreenGUIPerks : ScreenGUIWindowBase
{
    [SerializeField] private GUIPerkItem prefabPerk;
    [SerializeField] private GUILockedItem prefabLockedPerk;
    [SerializeField] private RectTransform content;
    [SerializeField] private GameObject sandboxPerksInfo;
    [SerializeField] private TooltipAgent tooltipReceiver;

    [Header("ScrollRect Data")]
    [SerializeField] private RectTransform scrollArea;
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Mask viewportMask;
    [SerializeField] private Scrollbar scrollbar;

    private List<GameObject> spawnedElements = new List<GameObject>();

    [SerializeField] private float sandboxRectSizeY = 540;
    [SerializeField] private float classicRectSizeY = 730;

    private bool initialized;
    /// <summary>
    /// -1 never equals a list count, so the first non-sandbox Show builds the list.
    /// </summary>
    private int lastBoughtCount = -1;
    private bool languageChanged;

    public override void Show()
    {
        base.Show();
        InitView();
        PrepareView();
        RefreshLocalization();
    }

    public override void Hide()
    {
        base.Hide();
    }

    private void InitView()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;

        // Sandbox items are created only here, once per instance. PrepareView never clears them in
        // sandbox mode.
        if (SandboxManager.Me.IsSandBox)
        {
            SpawnSandboxPerkItems();
        }
    }

    private void PrepareView()
    {
        if (!SandboxManager.Me.IsSandBox && lastBoughtCount != SkillSystem.Me.GetBoughtPerksIDs().Count)
        {
            lastBoughtCount = SkillSystem.Me.GetBoughtPerksIDs().Count;
            ClearView();
            SpawnPerkItems();
        }

        ToggleViewElements();
    }

    private void SpawnPerkItems()
    {
        List<int> bought = SkillSystem.Me.GetBoughtPerksIDs();
        
        //Spawn Bought
        for (int i = 0; i < bought.Count; i++)
        {
            var spawned = Instantiate(prefabPerk, content);
            // An ID of SkillpointsPerkID spawns an item without perk data.
            if (bought[i] != SkillSystem.SkillpointsPerkID)
            {
                spawned.SetData(SkillSystem.GetPerk(bought[i]));
            }

            // Bought perks are displayed but cannot be clicked.
            spawned.SetInteractable(false);

            spawnedElements.Add(spawned.gameObject);
        }

        //Spawn Locked By Level
        var levels = Constants.Me.ExperienceLevelsThreshold.Where(x => x.UnlockPerk).Select(x => x.Level).ToList();

        // The loop starts at the bought count so each placeholder pairs with the next unused
        // perk-unlocking level. E.g. with 2 bought and 5 levels, placeholders show levels[2] to
        // levels[4].
        for (int i = bought.Count; i < levels.Count; i++)
        {
            var spawned = Instantiate(prefabLockedPerk, content);
            spawned.SetLevel(levels[i]);
            spawned.GetComponent<TooltipTrigger>().receiver = tooltipReceiver;
            // The tooltip text is formatted with the level here, so this field holds finished
            // text.
            spawned.GetComponent<TooltipTrigger>().localizationId = string.Format(Localization.Get("ui_tip_perk"), levels[i]);
            spawnedElements.Add(spawned.gameObject);
        }
    }

    private void SpawnSandboxPerkItems()
    {
        List<BasicPerk> all = SkillSystem.Me.GetAllPerks();

        var canBeSpawned = all.Where(d => d.EnabledInSandbox).ToList();

        for (int i = 0; i < canBeSpawned.Count; i++)
        {
            var spawned = Instantiate(prefabPerk, content);
            spawned.SetData(canBeSpawned[i]);
            spawned.SetInteractable(true);
            spawned.SetClickAction(SandboxClickAction);
            spawned.SetSelected(spawned.Perk.IsUnlock);

            spawnedElements.Add(spawned.gameObject);
        }
    }

    private void ClearView()
    {
        foreach (var element in spawnedElements)
        {
            Destroy(element);
        }
        spawnedElements.Clear();
    }

    private void SandboxClickAction(GUIPerkItem perkItem)
    {
        // Flips the perk's unlock state directly and mirrors it in the item's selection highlight.
        perkItem.Perk.ForceSetUnlock(!perkItem.Perk.IsUnlock);
        perkItem.SetSelected(perkItem.Perk.IsUnlock);
    }

    private void ToggleViewElements()
    {
        //Sandbox perks only
        if (SandboxManager.Me.IsSandBox)
        {
            sandboxPerksInfo.SetActive(true);
            scrollbar.gameObject.SetActive(true);
            viewportMask.enabled = true;
            scrollArea.sizeDelta = new Vector2(scrollArea.sizeDelta.x, sandboxRectSizeY);
        }
        else //Normal perks only
        {
            sandboxPerksInfo.SetActive(false);
            scrollbar.gameObject.SetActive(false);
            viewportMask.enabled = false;
            scrollArea.sizeDelta = new Vector2(scrollArea.sizeDelta.x, classicRectSizeY);
        }
    }

    private void OnLanguageChange(string lang)
    {
        languageChanged = true;
    }

    private void RefreshLocalization()
    {
        if (!languageChanged)
            return;

        languageChanged = false;

        foreach (var perkObject in spawnedElements)
        {
            var perkItem = perkObject.GetComponent<GUIPerkItem>();

            // Locked placeholders have no GUIPerkItem, so they are skipped.
            if (perkItem != null)
                perkItem.RefreshLocalization();
        }
    }

    private void Awake()
    {
        // Subscribing in Awake rather than in Show lets language changes be recorded while the
        // window is hidden.
        Localization.OnLanguageChange += OnLanguageChange;
    }

    private void OnDestroy()
    {
        Localization.OnLanguageChange -= OnLanguageChange;
    }
}
