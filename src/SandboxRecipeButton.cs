/*
 * Shows one sandbox recipe tile. SetData fills in the localized name, the dish image and the info
 * click, and StartRecipe starts the shown recipe with notification. A name panel slides between
 * hidden and visible anchors in a coroutine run on CoroutineManager. The coroutine handle is kept
 * so a running slide can be stopped before a new one starts or when the tile is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Coroutine = UnityEngine.Coroutine;

public class SandboxRecipeButton : MonoBehaviour
{
    [Header("Button data")]
    [SerializeField] private UnityEngine.UI.Image imgDishRender;
    [SerializeField] private AutoLocalizedText txtDishName;
    [SerializeField] private Button btnShowInfo;
    [SerializeField] private Button btnStartRecipe;
    [SerializeField, ReadOnly] private Recipe displayedRecipe;
    [Header("Hover animation")]
    [SerializeField] private RectTransform rtNamePanel;
    [SerializeField] private RectTransform rtNameVisible;
    [SerializeField] private RectTransform rtNameHidden;
    [SerializeField] private float animationDurationTime;

    private Coroutine twnHoverAnimation;
    private bool languageChanged = false;

    public void SetData(Recipe recipe, System.Action showDetails)
    {
        displayedRecipe = recipe;
        txtDishName.StringID = "recipe_" + recipe.ID;
        txtDishName.Reload(string.Empty);

        if (recipe.image != null)
        {
            imgDishRender.sprite = recipe.image;
            imgDishRender.enabled = true;
        }
        else
        {
            imgDishRender.enabled = false;
        }

        btnShowInfo.onClick.AddListener(() => { showDetails(); });
    }

    public void StartRecipe()
    {
        RecipesManager.Me.StartRecipe(displayedRecipe, ShouldNotify: true);
    }

    public void ToggleHoverAnimation(bool on)
    {
        if (twnHoverAnimation != null)
            CoroutineManager.Me.StopCoroutine(twnHoverAnimation);

        // Slides to the visible anchor when on is true and to the hidden anchor otherwise,
        // starting from wherever the panel currently is.
        twnHoverAnimation = CoroutineManager.Me.StartCoroutine(ToogleHoverAnimation(animationDurationTime, on ? rtNameVisible.localPosition : rtNameHidden.localPosition, rtNamePanel.gameObject));
    }

    System.Collections.IEnumerator ToogleHoverAnimation(float time, Vector3 wantedPosition, GameObject gO)
    {
        yield return null;
        Vector3 startPos = gO.transform.localPosition;
        var timePassed = 0f;
        // Unscaled time keeps the slide moving while game time is paused. Clamping elapsed time to
        // the duration makes the last step land on wantedPosition, which ends the loop; e.g. with
        // duration 0.25 the panel arrives after 0.25 real seconds.
        while (gO.transform.localPosition != wantedPosition)
        {
            timePassed += Time.unscaledDeltaTime;
            timePassed = Mathf.Clamp(timePassed, 0, time);
            gO.transform.localPosition = Vector3.Lerp(startPos, wantedPosition, timePassed / time);
            yield return null;
        }
    }

    System.Collections.IEnumerator Start()
    {
        yield return null;
        // The hidden anchor sits one panel height below the origin and is computed a frame after
        // start.
        rtNameHidden.transform.localPosition = new Vector3(0, -rtNamePanel.sizeDelta.y);
        rtNamePanel.localPosition = rtNameHidden.localPosition;

        Localization.OnLanguageChange += OnChangeLanguage;
    }

    void OnEnable()
    {
        rtNamePanel.localPosition = rtNameHidden.localPosition;

        // After a language change, the hidden anchor is recomputed from the panel height on the
        // following frame. Meanwhile the panel is parked two heights down.
        if (languageChanged)
            ResetNamePanel();
    }

    void OnDisable()
    {
        if (twnHoverAnimation != null)
        {
            CoroutineManager.Me.StopCoroutine(twnHoverAnimation);
        }
    }

    private void OnDestroy()
    {
        Localization.OnLanguageChange -= OnChangeLanguage;
    }

    private void OnChangeLanguage(string newLang)
    {
        // Only sets a flag; the panel is repositioned on the next enable.
        languageChanged = true;
    }

    private void ResetNamePanel()
    {
        rtNamePanel.localPosition = new Vector3(0, -rtNamePanel.sizeDelta.y * 2);
        CoroutineManager.Me.StartWaitForNextFrame(() =>
        {
            rtNameHidden.transform.localPosition = new Vector3(0, -rtNamePanel.sizeDelta.y);
            rtNamePanel.localPosition = rtNameHidden.localPosition;
            languageChanged = false;
        });
    }
}
