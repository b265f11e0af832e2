/*
 * Drives one recipe entry in the recipe list. SetData fills the name, stats, image and a row of
 * tier icons from a Recipe, and stores the callback that Click and ClickUpgradeInfo invoke with
 * false or true. The buy/upgrade sub-button is initialised with the same recipe and this entry.
 * The tutorial flags gate clicks, and a change in the buy flag refreshes the buy button. Hover
 * toggling runs three coroutines on unscaled time that slide the name and info panels and fade the
 * ribbon; OnEnable snaps them back to hidden and OnDisable stops them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ScreenGUIRecipeButton : MonoBehaviour, IHighlightable
{
    [SerializeField]
    private Text nameText = null;

    /// <summary>
    /// Prefab cloned once for each tier the recipe has already reached; greyLevelIcon is cloned for
    /// the tiers still ahead.
    /// </summary>
    public GameObject goldLevelIcon = null;

    public GameObject greyLevelIcon = null;

    [SerializeField]
    private Transform levelsGrid = null;

    [SerializeField]
    private Image dishImage = null;

    public ScreenGUIRecipesList Parent { get; set; }

    public Recipe Recipe { get; private set; }

    /// <summary>
    /// Set by SetData. Click passes false and ClickUpgradeInfo passes true as the second argument.
    /// </summary>
    private Action<Recipe, bool> Action;

    [SerializeField]
    private BuyRecipeButton buyRecipeButton = null;

    public BuyRecipeButton BuyRecipeButton
    {
        get { return buyRecipeButton; }
    }

    [SerializeField]
    private Text recipeTime = null;
    [SerializeField]
    private Text recipeIncome = null;
    [SerializeField]
    private Text recipeFame = null;
    [SerializeField]
    private Text recipeCookies = null;
    [SerializeField]
    private GameObject tutorialHighlight = null;

    [SerializeField]
    private SelectedDeselectedSpriteSwitcher bgSwitcher = null;

    [Header("Dish info animation")]
    [SerializeField]
    private float toggleInfoTime = 0.4f;
    [SerializeField]
    private DG.Tweening.Ease animationEase = DG.Tweening.Ease.Unset;
    /// <summary>
    /// Only the visible and hidden anchors' localPositions are used, as targets the panel is moved
    /// between.
    /// </summary>
    [SerializeField]
    private Transform rtInfoPanel = null;
    [SerializeField]
    private Transform rtInfoVisible = null;
    [SerializeField]
    private Transform rtInfoHidden = null;

    [Header("Dish name animation")]
    [SerializeField]
    private RectTransform rtNamePanel = null;
    [SerializeField]
    private RectTransform rtNameVisible = null;
    [SerializeField]
    private RectTransform rtNameHidden = null;
    [SerializeField]
    private float toggleNameTime = 0.4f;

    [Header("Ribbon animation")]
    [SerializeField]
    private CanvasGroup cgRibbon = null;
    [SerializeField]
    private float toggleRibbonTime = 0.4f;

    /// <summary>
    /// Handles of the running hover coroutines, kept so a new toggle or OnDisable can stop the
    /// previous one before another coroutine drives the same panel.
    /// </summary>
    private Coroutine twnToggleInfo;
    private Coroutine twnToggleName;
    private Coroutine twnToggleRibbon;

    /// <summary>
    /// Tier icons created by SetData; they are destroyed and cleared before each rebuild so a
    /// reused entry does not pile up icons.
    /// </summary>
    private List<GameObject> spawnedLevelIcons = new List<GameObject>();

    private bool canClickInTutorial = true;
    public bool CanClickInTutorial
    {
        get { return canClickInTutorial; }
        set { canClickInTutorial = value; }
    }

    private bool canBuyInTutorial = true;
    public bool CanBuyInTutorial
    {
        get { return canBuyInTutorial; }
        set {
            // RefreshButton runs only when the value actually changes, so repeating a tutorial
            // call with the same value does nothing.
            bool tmp = canBuyInTutorial;
            canBuyInTutorial = value;
            if (tmp != value) RefreshButton();
        }
    }

    public void SetData(Recipe r, Action<Recipe, bool> action, Action buyAction, Action upgradeAction)
    {
        Recipe = r;
        ((AutoLocalizedText)nameText).StringID = "recipe_" + r.ID;
        ((AutoLocalizedText)nameText).Reload();

        recipeTime.text = Recipe.TimeToMinuteString(Recipe.estimatedTime);
        recipeIncome.text = Recipe.profit.ToString();
        recipeCookies.text = Recipe.expAdd.ToString();
        recipeFame.text = Recipe.baseFameGain.ToString();

        // A recipe without a sprite hides the image object instead of showing an empty image.
        if (r.image)
        {
            dishImage.sprite = r.image;
            dishImage.gameObject.SetActive(true);
        }
        else
        {
            dishImage.gameObject.SetActive(false);
        }
        buyRecipeButton.Init(r, this, buyAction, upgradeAction);
        Action = action;

        // The tier row appears for recipes that can still be upgraded or are already past the
        // first tier; a single-tier recipe hides it.
        if (r.IsUpgradable() || r.UpgradeTier > 1)
        {
            levelsGrid.gameObject.SetActive(true);

            foreach (GameObject x in spawnedLevelIcons)
            {
                GameObject.Destroy(x);
            }
            spawnedLevelIcons.Clear();

            // Follows UpgradeID templates to the last recipe in the chain, whose UpgradeTier is
            // the total tier count. Example: a tier-2 recipe in a 1→2→3 chain reaches the tier-3
            // template, so tier is 3 and the icons are gold, gold, grey.
            Recipe level1 = r;
            while (level1.IsUpgradable())
            {
                level1 = RecipesManager.Me.GetRecipeTemplate(level1.UpgradeID);
            }

            int tier = level1.UpgradeTier;

            for (int i = 1; i <= tier; i++)
            {
                spawnedLevelIcons.Add(GameObject.Instantiate(i <= r.UpgradeTier ? goldLevelIcon : greyLevelIcon, levelsGrid));
            }
        }
        else
        {
            levelsGrid.gameObject.SetActive(false);
        }
    }

    public void RefreshButton()
    {
        buyRecipeButton.SetActiveButton();
    }

    public void Click()
    {
        // A button blocked by the tutorial ignores clicks entirely.
        if (!CanClickInTutorial) return;

        Action(Recipe, false);

        // Puts the first SelectedDeselectedSpriteSwitcher in this entry or its children back to
        // its deselected look.
        GetComponentInChildren<SelectedDeselectedSpriteSwitcher>().Deselect();
    }

    public void ClickUpgradeInfo()
    {
        if (!CanClickInTutorial) return;

        Action(Recipe, true);
    }

    /// <summary>
    /// Moves gO linearly from where it sits one frame later to wantedPosition over time seconds of
    /// unscaled time, so it still runs when Time.timeScale is zero. The clamp caps progress at 1,
    /// so the last step lands exactly on the target and ends the loop. Example: with time 0.4,
    /// after 0.5 s timePassed is clamped to 0.4 and the lerp factor is 1.
    /// </summary>
    private IEnumerator ToogleHoverAnimation(float time, Vector3 wantedPosition, GameObject gO)
    {
        yield return null;
        Vector3 startPos = gO.transform.localPosition;
        float timePassed = 0;
        while (gO.transform.localPosition != wantedPosition)
        {
            timePassed += Time.unscaledDeltaTime;
            timePassed = Mathf.Clamp(timePassed, 0, time);
            gO.transform.localPosition = Vector3.Lerp(startPos, wantedPosition, timePassed / time);
            yield return null;
        }
    }

    /// <summary>
    /// Same scheme as the movement coroutine, applied to a CanvasGroup's alpha.
    /// </summary>
    private IEnumerator ToogleFade(float time, float value, CanvasGroup gO)
    {
        yield return null;
        float startingAlpha = gO.alpha;
        float timePassed = 0;
        while (gO.alpha != value)
        {
            timePassed += Time.unscaledDeltaTime;
            timePassed = Mathf.Clamp(timePassed, 0, time);
            gO.alpha = Mathf.Lerp(startingAlpha, value, timePassed / time);
            yield return null;
        }
    }

    /// <summary>
    /// Each call restarts all three animations from the panels' current state, so reversing hover
    /// midway continues from wherever the panel is.
    /// </summary>
    public void ToggleHoverAnimation(bool on)
    {
        if (twnToggleName != null)
        {
            StopCoroutine(twnToggleName);
        }
        twnToggleName = StartCoroutine(ToogleHoverAnimation(toggleNameTime, on ? rtNameVisible.localPosition : rtNameHidden.localPosition, rtNamePanel.gameObject));

        if (twnToggleInfo != null)
        {
            StopCoroutine(twnToggleInfo);
        }       
        twnToggleInfo = StartCoroutine(ToogleHoverAnimation(toggleInfoTime, on ? rtInfoVisible.localPosition : rtInfoHidden.localPosition, rtInfoPanel.gameObject));

        if (twnToggleRibbon != null)
        {
            StopCoroutine(twnToggleRibbon);
        }
        twnToggleRibbon = StartCoroutine(ToogleFade(toggleRibbonTime, on ? 1.0f : 0.0f, cgRibbon));
    }

    /// <summary>
    /// Default buy result: hides this entry and asks the owning list to refresh the buy buttons of
    /// the entries still visible.
    /// </summary>
    public void BasicBuyAction()
    {
        gameObject.SetActive(false);
        if (Parent != null) Parent.RefreshButtons();
    }

    /// <summary>
    /// Rebinds this entry to the upgraded recipe held by the buy button. Clicks are routed to the
    /// recipe screen's details, and these two default actions are reused for the next buy or
    /// upgrade.
    /// </summary>
    public void BasicUpgradeAction()
    {
        SetData(BuyRecipeButton.upgradedRecipe, (recipe, showUpgraded) => ScreenGUIRecipes.Me.ShowRecipeInfo(recipe, showUpgraded),
            BasicBuyAction, BasicUpgradeAction);
    }

    /// <summary>
    /// Waits one frame before reading the name panel's sizeDelta. It then places the hidden anchor
    /// one panel height below the origin and snaps the panel there; e.g. a height of 40 gives (0,
    /// -40).
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        rtNameHidden.transform.localPosition = new Vector3(0, -rtNamePanel.sizeDelta.y);
        rtNamePanel.localPosition = rtNameHidden.localPosition;
        rtInfoPanel.gameObject.SetActive(true);
        Localization.OnLanguageChange += OnChangeLanguage;
    }

    public void Highlight(bool on)
    {
        tutorialHighlight.SetActive(on);
    }

    public void HighlightBuyButton(bool on)
    {
        buyRecipeButton.Highlight(on);
    }

    /// <summary>
    /// Every enable starts the entry hidden, with both panels at their hidden anchors and the
    /// ribbon transparent. ResetNamePanel repeats the name placement a frame later.
    /// </summary>
    private void OnEnable()
    {
        rtNameHidden.transform.localPosition = new Vector3(0, -rtNamePanel.sizeDelta.y);
        rtInfoPanel.localPosition = rtInfoHidden.localPosition;
        rtNamePanel.localPosition = rtNameHidden.localPosition;
        cgRibbon.alpha = 0;
        ResetNamePanel();
    }

    /// <summary>
    /// Stops any hover coroutine still running and returns the background to its deselected look.
    /// </summary>
    private void OnDisable()
    {
        if (twnToggleInfo != null)
        {
            StopCoroutine(twnToggleInfo);
        }

        if (twnToggleName != null)
        {
            StopCoroutine(twnToggleName);
        }

        if (twnToggleRibbon != null)
        {
            StopCoroutine(twnToggleRibbon);
        }

        bgSwitcher.Deselect();
    }

    /// <summary>
    /// Removes the handler Start added to the static event so it no longer points at this destroyed
    /// entry.
    /// </summary>
    private void OnDestroy()
    {
        Localization.OnLanguageChange -= OnChangeLanguage;
    }

    private bool languageChanged = false;
    /// <summary>
    /// Only sets the flag; ResetNamePanel clears it.
    /// </summary>
    private void OnChangeLanguage(string newLang)
    {
        languageChanged = true;
    }

    /// <summary>
    /// Runs one frame later through CoroutineManager. The null checks log and stop if the
    /// references are gone by then.
    /// </summary>
    private void ResetNamePanel()
    {
        CoroutineManager.Me.StartWaitForNextFrame(() =>
        {
            if (rtNameHidden == null)
            {
                Debug.LogError("DevLog: RTNameHidden is null");
                return;
            }
            if (rtNamePanel == null)
            {
                Debug.LogError("DevLog: RTNamePanel is null");
                return;
            }
            rtNameHidden.transform.localPosition = new Vector3(0, -rtNamePanel.sizeDelta.y);
            rtNamePanel.localPosition = rtNameHidden.localPosition;
            languageChanged = false;
        });
    }
}
