/*
 * Recipe list window that starts recipes instead of assigning them to a checkout container. Show
 * rebuilds one button per recipe from RecipesManager.Me.GetRecipes(), and each button calls
 * Assign, which starts that recipe through RecipesManager. The content size fitter is enabled
 * after each build, then turned off with its size kept. Unlike the checkout list, it has no
 * container check and no automatic rebuild when the recipe count changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TabletGUIStartRecipe : ScreenGUIWindowBase
{
    [HideInInspector]
    public TabletGUI parent;

    [SerializeField]
    private TabletGUIRecipeChoiceButton buttonTemplate;

    [SerializeField]
    private Transform gridParent;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private FakeCanvasPointer pointer;

    [SerializeField]
    private ContentSizeFitter contentFitter;

    /// <summary>
    /// Same rule as the checkout list: enabling schedules the disable step, and repeated sets of
    /// the same value do nothing.
    /// </summary>
    private bool ContentFitterActive
    {
        get => contentFitter.enabled;
        set
        {
            if (contentFitter.enabled == value) return;
            contentFitter.enabled = value;
            if (contentFitter.enabled)
            {
                CoroutineManager.Me.StartWaitForSeconds(SaveAndDisableContentFitter, 1);
            }
        }
    }

    public override void Show()
    {
        // Base window logic runs before the buttons are rebuilt.
        base.Show();

        Clear();

        gameObject.SetActive(true);

        var recipes = RecipesManager.Me.GetRecipes();
        foreach (var r in recipes)
        {
            var rr = r;
            var btn = Instantiate(buttonTemplate, gridParent);
            btn.SetData(rr);
            // Each closure captures its own recipe for Assign.
            btn.Action = () => Assign(rr);
            spawnedButtons.Add(btn);
        }
        ContentFitterActive = true;
    }

    public override void Hide()
    {
        base.Hide();

        Clear();
    }

    void Clear()
    {
        foreach (var b in spawnedButtons)
        {
            Destroy(b.gameObject);
        }
        spawnedButtons.Clear();
    }

    public void Assign(Recipe selectedRecipe)
    {
        if (selectedRecipe != null)
        {
            // The recipe is started with the arguments -1f and true.
            RecipesManager.Me.StartRecipe(selectedRecipe, -1f, true);
        }
    }

    private List<TabletGUIRecipeChoiceButton> spawnedButtons =
        new List<TabletGUIRecipeChoiceButton>();

    /// <summary>
    /// Keeps the size computed by the fitter after the fitter is disabled.
    /// </summary>
    void SaveAndDisableContentFitter()
    {
        var value = ((RectTransform)contentFitter.transform).sizeDelta;
        ContentFitterActive = false;
        ((RectTransform)contentFitter.transform).sizeDelta = value;
    }
}
