/*
 * Tablet recipe list shown during checkout. Show destroys any old buttons and spawns one button
 * per recipe in RecipesManager.Me.currentRecipes, each calling Assign with its recipe. Update
 * feeds the mouse position to a fake canvas pointer and rebuilds the list whenever the recipe
 * count changes. The content size fitter is enabled after each build, then turned off again with
 * its last size kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TabletGUIRecipeChoice : MonoBehaviour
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
    private GraphicRaycaster raycaster;

    FakeCanvasPointer pointer;

    [SerializeField]
    private ContentSizeFitter contentFitter;

    /// <summary>
    /// Recipe count at the last Show. Only a change in count triggers a rebuild in Update, not a
    /// change of which recipes are listed.
    /// </summary>
    int CurrentRecipes;

    private bool ContentFitterActive
    {
        get => contentFitter.enabled;
        // Enabling schedules SaveAndDisableContentFitter through CoroutineManager with the
        // argument 1. The early return on an unchanged value keeps that disable step from
        // scheduling another one.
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

    void Awake()
    {
        pointer = new FakeCanvasPointer(raycaster);
    }

    private void Update()
    {
        pointer.Update((Vector2)Input.mousePosition);

        if (CurrentRecipes != RecipesManager.Me.currentRecipes.Count) Show();
    }

    public void Show()
    {
        // Clearing first keeps repeated Show calls from stacking duplicate buttons.
        Clear();

        gameObject.SetActive(true);

        var recipes = RecipesManager.Me.currentRecipes;

        foreach (var r in recipes)
        {
            var rr = r;
            var btn = Instantiate(buttonTemplate, gridParent);
            btn.SetData(rr);
            // The closure captures this loop's recipe, so each button assigns its own recipe.
            btn.Action = () => Assign(rr);
            spawnedButtons.Add(btn);
        }
        ContentFitterActive = true;
        CurrentRecipes = recipes.Count;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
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
        if (CheckoutStand.Me.currentContainer == null)
        {
            CheckoutStand.Me.Tablet.Exit();
            CheckoutStand.Me.ExitCheckout(false);
            return;
        }

        if (selectedRecipe != null)
        {
            // The list is hidden before ChooseRecipe, which may show the main screen through Back.
            gameObject.SetActive(false);
            parent.ChooseRecipe(selectedRecipe);
        }
    }

    private List<TabletGUIRecipeChoiceButton> spawnedButtons =
        new List<TabletGUIRecipeChoiceButton>();

    /// <summary>
    /// Reads the size while the fitter is still on, then writes it back after disabling, so the
    /// scroll content keeps the size the fitter computed.
    /// </summary>
    void SaveAndDisableContentFitter()
    {
        var value = ((RectTransform)contentFitter.transform).sizeDelta;
        ContentFitterActive = false;
        ((RectTransform)contentFitter.transform).sizeDelta = value;
    }
}
