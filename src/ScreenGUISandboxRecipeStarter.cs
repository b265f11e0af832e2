/*
 * Sandbox list of every recipe. The first Show fills pooled buttons over several frames. Every
 * later Show only re-enables the ContentSizeFitter. One frame after the fitter turns on, it is
 * turned off again with the content size it produced kept.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public class ScreenGUISandboxRecipeStarter : MonoBehaviour
{
    [Header("Sandbox recipe starter")]
    [SerializeField]
    private ScreenGUISandbox windowManager = null;
    [SerializeField]
    private SandboxRecipeButton prefabRecipeButton = null;
    [SerializeField]
    private RectTransform rtContentParent = null;
    [SerializeField]
    private ContentSizeFitter csfContent = null;
    [SerializeField]
    private Scrollbar scrContentScroll = null;

    /// <summary>
    /// Set as soon as the first build starts, so buttons are created once and later Shows only
    /// re-enable the fitter.
    /// </summary>
    private bool ready = false;

    private bool ContentFitterActive
    {
        get { return csfContent.enabled; }
        set
        {
            if (csfContent.enabled == value)
            {
                return;
            }
            else if ((csfContent.enabled = value))
            {
                CoroutineManager.Me.StartWaitForNextFrame(SaveAndDisableContentFitter);
            }
        }
    }

    public bool IsHovered { get; set; }

    private List<SandboxRecipeButton> lstRecipeButtons = new List<SandboxRecipeButton>();

    public void Show()
    {
        gameObject.SetActive(true);
        if (ready) ContentFitterActive = true;
        SpawnRecipeButtons();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SpawnRecipeButtons()
    {
        if (!ready)
        {
            ready = true;
            foreach (SandboxRecipeButton x in lstRecipeButtons)
            {
                x.gameObject.SetActive(false);
            }
            // The build runs on CoroutineManager, so it continues even if this list is hidden
            // meanwhile.
            CoroutineManager.Me.StartCoroutine(CreateRecipeButtons());
        }
    }

    private IEnumerator CreateRecipeButtons()
    {
        int count = 0;
        foreach (Recipe r in RecipesManager.Me.GetRecipes())
        {
            count++;
            SandboxRecipeButton recipeButton = PrepareButton();
            recipeButton.SetData(r, () =>
            {
                windowManager.ShowDetails(r);
            });

            recipeButton.gameObject.SetActive(true);
            // Same pacing as the recipe list: 11 buttons in the first frame, then a yield after
            // every third from the 12th.
            if (count >= 12 && count % 3 == 0) yield return null;
        }
        // The fitter is switched on only after every button exists, so its one-frame measurement
        // covers them all.
        ContentFitterActive = true;
    }

    private SandboxRecipeButton PrepareButton()
    {
        SandboxRecipeButton button = lstRecipeButtons.FirstOrDefault(x => !x.gameObject.activeSelf);

        if (button == null)
        {
            button = Instantiate(prefabRecipeButton, rtContentParent);
            lstRecipeButtons.Add(button);
        }
        return button;
    }

    /// <summary>
    /// Reads the size the fitter produced, turns the fitter off (no reschedule, since the value is
    /// false) and writes the size back.
    /// </summary>
    private void SaveAndDisableContentFitter()
    {
        Vector2 tmp = ((RectTransform)csfContent.transform).sizeDelta;
        ContentFitterActive = false;
        ((RectTransform)csfContent.transform).sizeDelta = tmp;
    }

    private void Awake()
    {
        // Seeds the pool with the buttons already under the content parent, including inactive
        // ones.
        lstRecipeButtons = rtContentParent.GetComponentsInChildren<SandboxRecipeButton>(true).ToList();
    }

    private void Update()
    {
        if (!JoyfulInput.IsJoystickControl)
        {
            FakeCanvasPointer.ControlVerticalScroll(scrContentScroll);
        }
    }
}
