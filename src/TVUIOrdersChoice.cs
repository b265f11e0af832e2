/*
 * Drives the TV orders panel. Recipes arrive through CreateOrder or Refresh, become icons and are
 * packed into TVUIOrdersGroup rows kept in spawnedGroups, and RemoveOrder destroys any row it
 * leaves empty. Three perk buttons are wired to SkillSystem perks in Start and unwired in
 * OnDestroy. Clicking a perk button stores the perk in currentPerkActive, which switches
 * ReactToClick from showing recipe info to applying that perk to the clicked icon. Each layout
 * change briefly enables the grid's ContentSizeFitter, which switches itself off again a tenth of
 * a second later.
 */
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;
using DG.Tweening;
using static LanleTix.Extensions;

public class TVUIOrdersChoice : MonoBehaviour
{
    /// <summary>
    /// Sprites for each perk button state: toUse is shown while the button is interactable, and
    /// onCooldown after the perk reports it was used.
    /// </summary>
    [Serializable]
    public struct PerkIcons
    {
        public Sprite locked;
        public Sprite toUse;
        public Sprite onCooldown;
    }

    //Link on TV
    [SerializeField] TVUI _tv;
    public TVUI TV => _tv;

    #region Perks
    public GameObject perksParent;
    public PerkIcons rerollIcons;
    public PerkIcons resetIcons;
    public PerkIcons timeEnhanceIcons;
    /// <summary>
    /// Non-null while a perk is waiting for a target icon; ReactToClick and DeactivatePerkWindows
    /// read it and clear it.
    /// </summary>
    BasicPerk currentPerkActive = null;
    [SerializeField] private Button RerollBtn;
    [SerializeField] private Button EnhanceTimeBtn;
    [SerializeField] private Button ResetBtn;

    public void ShowPerksPanel()
    {
        if (!(perksParent.IsNull())) perksParent.gameObject.SetActive(true);
    }
    public void HidePerksPanel()
    {
        if (!(perksParent.IsNull())) perksParent.gameObject.SetActive(false);
    }

    private void ActivateRerollButton()
    {
        RerollBtn.interactable = true;
        RerollBtn.image.sprite = rerollIcons.toUse;
    }
    private void DeactivateRerollButton()
    {
        RerollBtn.interactable = false;
        RerollBtn.image.sprite = rerollIcons.onCooldown;
    }
    private void ActivateResetButton()
    {
        ResetBtn.interactable = true;
        ResetBtn.image.sprite = resetIcons.toUse;
    }
    private void DeactivateResetButton()
    {
        ResetBtn.interactable = false;
        ResetBtn.image.sprite = resetIcons.onCooldown;
    }
    private void ActivateEnhanceButton()
    {
        EnhanceTimeBtn.interactable = true;
        EnhanceTimeBtn.image.sprite = timeEnhanceIcons.toUse;
    }
    private void DeactivateEnhanceButton()
    {
        EnhanceTimeBtn.interactable = false;
        EnhanceTimeBtn.image.sprite = timeEnhanceIcons.onCooldown;
    }
    /// <summary>
    /// Leaves pick mode by clearing every icon outline and the stored perk; does nothing when no
    /// perk is active.
    /// </summary>
    public void DeactivatePerkWindows()
    {
        if (IsPerkFunctionalityActive)
        {
            foreach (var group in spawnedGroups)
            {
                group.TriggerHighlights(false);
            }
            currentPerkActive = null;
        }
    }
    private bool IsPerkFunctionalityActive => currentPerkActive != null;

    /// <summary>
    /// Button handler shared by all three perks, which ignores missing or locked perks. Reroll and
    /// reset only enter pick mode here and act later in ActivatePerk. The time enhancer runs at
    /// once and starts every icon's clock animation, but it stays in currentPerkActive, so the next
    /// icon click takes the perk branch of ReactToClick.
    /// </summary>
    void ManagePerkActivation<T>() where T : BasicPerk
    {
        T perk = SkillSystem.GetPerk<T>();
        if (perk != null && perk.IsUnlock)
        {
            Debug.Log("Activating perk: " + perk.GetType());
            currentPerkActive = perk;
            if ((currentPerkActive is RerollPerk || currentPerkActive is ResetDishTimePerk)) HighlightDishesToReroll();
            else if (currentPerkActive is TimeEnhancerPerk)
            {
                TimeEnhancerPerk enhancer = currentPerkActive as TimeEnhancerPerk;
                if (enhancer != null)
                {
                    enhancer.Execute();
                    AnimateAllGroups();
                }
            }
        }
    }

    void AnimateAllGroups()
    {
        foreach (var group in spawnedGroups)
        {
            group.AnimateAll();
        }
    }
    void StopAnimateGroups()
    {
        foreach (var group in spawnedGroups)
        {
            group.StopAnimate();
        }
    }

    void HighlightDishesToReroll()
    {
        Debug.Log("RerollActive");
        foreach (var group in spawnedGroups)
        {
            group.TriggerHighlights(true);
        }
    }

    /// <summary>
    /// Button sprites and interactability change only through the perk events subscribed here, so
    /// each button keeps its scene state until its perk unlocks, resets or is used.
    /// </summary>
    void InitPerks()
    {
        RerollPerk rerollPerk = SkillSystem.GetPerk<RerollPerk>();
        if (rerollPerk != null)
        {
            rerollPerk.OnPerkUnlock += ActivateRerollButton;
            rerollPerk.OnPerkReset += ActivateRerollButton;
            rerollPerk.OnPerkUsed += DeactivateRerollButton;
            if (RerollBtn != null) RerollBtn.onClick.AddListener(ManagePerkActivation<RerollPerk>);
        }
        ResetDishTimePerk timePerk = SkillSystem.GetPerk<ResetDishTimePerk>();
        if (timePerk != null)
        {
            timePerk.OnPerkUnlock += ActivateResetButton;
            timePerk.OnPerkReset += ActivateResetButton;
            timePerk.OnPerkUsed += DeactivateResetButton;
            if (ResetBtn != null) ResetBtn.onClick.AddListener(ManagePerkActivation<ResetDishTimePerk>);
        }
        TimeEnhancerPerk enhancePerk = SkillSystem.GetPerk<TimeEnhancerPerk>();
        if (enhancePerk != null)
        {
            enhancePerk.OnPerkUnlock += ActivateEnhanceButton;
            enhancePerk.OnPerkReset += ActivateEnhanceButton;
            enhancePerk.OnPerkUsed += DeactivateEnhanceButton;
            if (EnhanceTimeBtn != null) EnhanceTimeBtn.onClick.AddListener(ManagePerkActivation<TimeEnhancerPerk>);
        }
    }
    /// <summary>
    /// Must mirror InitPerks. The delegates built here are new objects, but C# delegates compare
    /// equal by target and method, so they match the ones that were added.
    /// </summary>
    void DetachPerks()
    {
        RerollPerk rerollPerk = SkillSystem.GetPerk<RerollPerk>();
        if (rerollPerk != null)
        {
            rerollPerk.OnPerkUnlock -= ActivateRerollButton;
            rerollPerk.OnPerkReset -= ActivateRerollButton;
            rerollPerk.OnPerkUsed -= DeactivateRerollButton;
            if (RerollBtn != null) RerollBtn.onClick.RemoveListener(ManagePerkActivation<RerollPerk>);
        }
        ResetDishTimePerk timePerk = SkillSystem.GetPerk<ResetDishTimePerk>();
        if (timePerk != null)
        {
            timePerk.OnPerkUnlock -= ActivateResetButton;
            timePerk.OnPerkReset -= ActivateResetButton;
            timePerk.OnPerkUsed -= DeactivateResetButton;
            if (ResetBtn != null) ResetBtn.onClick.RemoveListener(ManagePerkActivation<ResetDishTimePerk>);
        }
        TimeEnhancerPerk enhancePerk = SkillSystem.GetPerk<TimeEnhancerPerk>();
        if (enhancePerk != null)
        {
            enhancePerk.OnPerkUnlock -= ActivateEnhanceButton;
            enhancePerk.OnPerkReset -= ActivateEnhanceButton;
            enhancePerk.OnPerkUsed -= DeactivateEnhanceButton;
            if (EnhanceTimeBtn != null) EnhanceTimeBtn.onClick.RemoveListener(ManagePerkActivation<TimeEnhancerPerk>);
        }
    }

    #endregion

    #region Main
    void OnDestroy()
    {
        DetachPerks();
    }
    private void Start()
    {
        InitPerks();
    }
    #endregion

    //Groups
    List<TVUIOrdersGroup> spawnedGroups = new List<TVUIOrdersGroup>();
    [SerializeField] TVUIOrderIcon templateOfIcon;
    [SerializeField] TVUIOrdersGroup templateOfGroup;
    public Transform gridParent;

    [SerializeField] Scrollbar scrollbar;
    ContentSizeFitter contentFitter;
    
    /// <summary>
    /// True while any row exists; a row is destroyed as soon as its last order is removed, so an
    /// empty row never counts.
    /// </summary>
    public bool AnyOrdersVisible => spawnedGroups.Count > 0;

    public int Count
    {
        get
        {
            int count = 0;
            foreach (TVUIOrdersGroup group in spawnedGroups)
            {
                count += group.OrdersCount;
            }
            return count;
        }
    }
    /// <summary>
    /// Setting true turns the fitter on and schedules SaveAndDisableContentFitter 0.1 s later. The
    /// equality guard means changes in quick succession, such as three icons spawned in one frame,
    /// schedule only one timer, because the later calls find the fitter already enabled.
    /// </summary>
    bool ContentFitterActive
    {
        get { return contentFitter.enabled; }
        set
        {
            if (contentFitter.enabled == value) return;

            contentFitter.enabled = value;
            if (contentFitter.enabled)
                CoroutineManager.Me.StartWaitForSeconds(SaveAndDisableContentFitter, 0.1f);
        }
    }

    private void Awake()
    {
        contentFitter = gridParent.GetComponent<ContentSizeFitter>();
    }

    TVUIOrderIcon SpawnIcon(Recipe r)
    {
        TVUIOrderIcon icon = Instantiate(templateOfIcon);
        icon.SetData(r, this);

        ContentFitterActive = true;
        return icon;
    }

    /// <summary>
    /// In pick mode the perk is applied and pick mode ends on the same click; otherwise any running
    /// clock animations stop before the recipe details open.
    /// </summary>
    public void ReactToClick(TVUIOrderIcon icon)
    {
        if (IsPerkFunctionalityActive)
        {
            ActivatePerk(icon);
            DeactivatePerkWindows();
        }
        else
        {
            StopAnimateGroups();
            TV.ShowRecipeInfo(icon.recipe);
        }
    }
    /// <summary>
    /// Reroll acts only on the recipe, while reset also plays the icon's clock animation; any other
    /// perk type, the time enhancer included, does nothing here.
    /// </summary>
    public void ActivatePerk(TVUIOrderIcon icon)
    {
        if (currentPerkActive is RerollPerk)
        {
            RerollPerk reroll = currentPerkActive as RerollPerk;

            reroll.Execute(icon.recipe);
        }
        else if (currentPerkActive is ResetDishTimePerk)
        {
            ResetDishTimePerk timePerk = currentPerkActive as ResetDishTimePerk;

            timePerk.Execute(icon.recipe);
            
            icon.anim.StartAnimation();
        }
    }

    [Obsolete("Using this method is dangerous and is going to cause unexpected results.", false)]
    public void Refresh()
    {
        for (int i = 0; i < spawnedGroups.Count; i++)
        {
            DestroyImmediate(spawnedGroups[i].gameObject);
        }
        spawnedGroups.Clear();

        foreach (Recipe r in RecipesManager.Me.currentRecipes)
        {
            AddOrderToGroup(SpawnIcon(r));
        }
    }

    public void CreateOrder(Recipe recipe)
    {
        AddOrderToGroup(SpawnIcon(recipe));
        scrollbar.value = 1f;
    }

    /// <summary>
    /// Removing from spawnedGroups inside the foreach is followed straight by return, so the
    /// enumerator never advances over the changed list. Throws when no row holds the recipe.
    /// </summary>
    public void RemoveOrder(Recipe recipe)
    {
        foreach (TVUIOrdersGroup g in spawnedGroups)
        {
            if (g.RemoveOrder(recipe))
            {
                if (g.OrdersCount == 0)
                {
                    spawnedGroups.Remove(g);
                    Destroy(g.gameObject);
                    ContentFitterActive = true;
                }
                return;
            }
        }
        throw new Exception("You tried to remove not existing order. What did you do ??");
    }

    private void AddOrderToGroup(TVUIOrderIcon order)
    {
        AddNormalOrder(order);
    }

    /// <summary>
    /// Only the newest row in spawnedGroups, which also sits at sibling index 0, can take more
    /// orders, and only if it is a non-family row with fewer than 3 orders. Here createGroup true
    /// means that row is reused. Example: the newest row holds 2, the order joins it to make 3, and
    /// the next order gets a fresh row.
    /// </summary>
    public void AddNormalOrder(TVUIOrderIcon order)
    {
        bool createGroup = false;
        TVUIOrdersGroup group = null;
        if (spawnedGroups.Count > 0)
        {
            TVUIOrdersGroup g = spawnedGroups[spawnedGroups.Count - 1];
            if (!g.IsFamilyGroup && g.IsOpen)
            {
                createGroup = true;
                group = g;
            }
        }
        if (!createGroup)
        {
            group = Instantiate(templateOfGroup);
            group.transform.SetParent(gridParent, false);
            group.transform.SetSiblingIndex(0);
            spawnedGroups.Add(group);
        }
        group.AddOrder(order);
    }

    /// <summary>
    /// Flags rows whose icon movers are still moving, so they snap into place once shown again.
    /// </summary>
    void OnDisable()
    {
        foreach(var g in spawnedGroups)
        {
            g.CheckIfGroupIsStill();
        }
    }

    /// <summary>
    /// CoroutineManager.Me is checked because enabling the fitter schedules a timer through it.
    /// </summary>
    void OnEnable()
    {
        if (CoroutineManager.Me)
        {
            ContentFitterActive = true;
        }
    }
    /// <summary>
    /// Keeps the size the fitter computed: it is read while the fitter still drives it and written
    /// back after the fitter is off. Setting false here schedules nothing.
    /// </summary>
    void SaveAndDisableContentFitter()
    {
        Vector2 size = ((RectTransform)contentFitter.transform).sizeDelta;
        ContentFitterActive = false;
        ((RectTransform)contentFitter.transform).sizeDelta = size;
    }
}
