/*
 * Recipe list with owned and not-owned tabs. ShowRecipes sorts the chosen recipes, hides the
 * pooled buttons and refills them over several frames in a CoroutineManager coroutine, then calls
 * OnShow. Tutorial calls that set clickable, buyable or highlighted buttons apply at once to the
 * current buttons and are also added to OnShow, so they are applied again after each refill. A
 * reset, or turning a highlight off, clears OnShow. Inactive buttons are reused and new ones are
 * cloned from the template.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using System.Linq;

using UnityEngine.UI;

public class ScreenGUIRecipesList : MonoBehaviour
{
    [SerializeField]
    private ScreenGUIRecipeButton buttonTemplate = null;

    [SerializeField]
    private Transform buttonGrid = null;

    [SerializeField]
    private SelectedDeselectedSpriteSwitcher ownedButtonSwitcher = null;
    [SerializeField]
    private SelectedDeselectedSpriteSwitcher notOwnedButtonSwitcher = null;

    public bool Hovered { get; set; }

    /// <summary>
    /// Clicking an entry opens the recipe details through this window.
    /// </summary>
    public ScreenGUIRecipes parent;

    [SerializeField]
    private Scrollbar scroll = null;

    [SerializeField]
    private GameObject tutorialTrigger = null;

    /// <summary>
    /// The fill runs on CoroutineManager rather than this object, so deactivating the list alone
    /// would not stop it.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
        if (showRoutine != null)
        {
            CoroutineManager.Me.StopCoroutine(showRoutine);
        }
    }

    private List<ScreenGUIRecipeButton> spawned = new List<ScreenGUIRecipeButton>();

    /// <summary>
    /// The last tab shown, reused by the parameterless ShowRecipes so that returning from details
    /// or upgrading reopens the same tab.
    /// </summary>
    private bool lastListIndicator = true;
    private Coroutine showRoutine;

    public Action OnShow;

    public void ShowRecipes()
    {
        ShowRecipes(lastListIndicator);
    }

    public void ShowRecipes(bool notOwned)
    {
        if (showRoutine != null)
        {
            CoroutineManager.Me.StopCoroutine(showRoutine);
        }
        buttonGrid.GetComponent<ContentSizeFitter>().enabled = false;
        buttonGrid.GetComponent<ContentSizeFitter>().enabled = true;

        gameObject.SetActive(true);
        notOwnedButtonSwitcher.SetSelected(notOwned);
        ownedButtonSwitcher.SetSelected(!notOwned);
        lastListIndicator = notOwned;

        // The tutorial trigger is active only on the not-owned tab.
        tutorialTrigger.SetActive(notOwned);

        foreach (ScreenGUIRecipeButton x in spawned)
        {
            x.gameObject.SetActive(false);
        }

        List<Recipe> toShow;

        if (notOwned)
        {
            // Locked recipes are sorted by UnlockFame, with ties ordered by the string
            // Localization.Get returns for each recipe.
            toShow = RecipesManager.Me.lockedRecipes.OrderBy(r => r.UnlockFame).ThenBy(Localization.Get).ToList();
        }
        else
        {
            toShow = RecipesManager.Me.knownRecipes.OrderBy(r =>
           {
               // Known recipes are ordered by the unlock fame of their upgrade template; a recipe
               // without an upgrade (UpgradeID -1) gets the key -1.
               return r.UpgradeID != -1 ? RecipesManager.Me.GetRecipeTemplate(r.UpgradeID).UnlockFame : r.UpgradeID;
           }).ThenBy(Localization.Get).ToList();
        }

        // The coroutine iterates its own copy of the sorted list.
        showRoutine = CoroutineManager.Me.StartCoroutine(ShowButtons(new List<Recipe>(toShow)));

        scroll.value = 1;
    }

    /// <summary>
    /// The first 11 buttons appear in one frame. From the 12th on, it yields after every third, so
    /// 20 recipes yield after 12, 15 and 18. OnShow runs only after the last button is active.
    /// </summary>
    private IEnumerator ShowButtons(List<Recipe> recipes)
    {
        int count = 0;
        foreach (Recipe recipe in recipes)
        {
            count++;

            ScreenGUIRecipeButton recipeButton = PrepareButton();
            // The upgrade callback is ShowRecipes, so an upgrade rebuilds the whole current tab,
            // while a buy hides only this entry.
            recipeButton.SetData(recipe, (r, showUpgraded) => parent.ShowRecipeInfo(r, showUpgraded), recipeButton.BasicBuyAction, ShowRecipes);

            recipeButton.gameObject.SetActive(true);
            if (count >= 12 && count % 3 == 0) yield return null;
        }

        if (OnShow != null)
        {
            OnShow();
        }
    }

    private ScreenGUIRecipeButton PrepareButton()
    {
        // Reuses the first inactive button. ShowRecipes deactivates all of them beforehand, so the
        // pool grows only when a tab needs more buttons than exist.
        ScreenGUIRecipeButton button = spawned.FirstOrDefault(x => !x.gameObject.activeSelf);

        if (button == null)
        {
            button = Instantiate(buttonTemplate, buttonGrid);
            spawned.Add(button);
        }

        button.Parent = this;

        return button;
    }

    public void RefreshButtons()
    {
        foreach (ScreenGUIRecipeButton x in spawned)
        {
            if (x.gameObject.activeSelf)
            {
                x.RefreshButton();
            }
        }
    }

    /// <summary>
    /// Unless reset is true, each call adds one more handler to OnShow. The handlers run in the
    /// order they were added after every refill, and each one sets every button.
    /// </summary>
    public void SetButtonsClickable(List<int> ids, bool clickable, bool reset = false)
    {
        if (reset) OnShow = null;

        SetClickable(ids, clickable, reset);
        OnShow += () =>
        {
            SetClickable(ids, clickable, reset);
        };
    }

    private void SetClickable(List<int> ids, bool clickable, bool reset = false)
    {
        // Listed IDs get the given value. An empty list makes every button clickable; otherwise
        // every unlisted button is blocked. Example: ids {5} with true lets only recipe 5 be
        // clicked.
        foreach (ScreenGUIRecipeButton x in spawned)
        {
            if (x.Recipe != null && ids.Contains(x.Recipe.ID))
            {
                x.CanClickInTutorial = clickable;
            }
            else if (ids.Count == 0)
            {
                x.CanClickInTutorial = true;
            }
            else
            {
                x.CanClickInTutorial = false;
            }
        }
    }

    public void SetButtonsBuyable(List<int> ids, bool buyable, bool reset = false)
    {
        if (reset) OnShow = null;

        SetBuyable(ids, buyable, reset);
        OnShow += () =>
        {
            SetBuyable(ids, buyable, reset);
        };
    }

    /// <summary>
    /// Same rule as SetClickable, applied to the buy permission.
    /// </summary>
    private void SetBuyable(List<int> ids, bool buyable, bool reset = false)
    {
        foreach (ScreenGUIRecipeButton x in spawned)
        {
            if (x.Recipe != null && ids.Contains(x.Recipe.ID))
            {
                x.CanBuyInTutorial = buyable;
            }
            else if (ids.Count == 0)
            {
                x.CanBuyInTutorial = true;
            }
            else
            {
                x.CanBuyInTutorial = false;
            }
        }
    }

    public void HighlightRecipe(int ID, bool on, bool buyButton)
    {
        if (on)
        {
            Highlights(ID, on, buyButton);
            OnShow += () =>
            {
                Highlights(ID, on, buyButton);
            };
        }
        else
        {
            // Turning any highlight off clears OnShow completely, including the clickable and
            // buyable handlers.
            OnShow = null;
            Highlights(ID, on, buyButton);
        }
    }

    private void Highlights(int ID, bool on, bool buyButton)
    {
        // Only the matching recipe gets the requested highlight; every other button loses both
        // highlights.
        foreach (ScreenGUIRecipeButton x in spawned)
        {
            if (x.Recipe != null && x.Recipe.ID == ID)
            {
                if (buyButton)
                {
                    x.HighlightBuyButton(on);
                }
                else
                {
                    x.Highlight(on);
                }
            }
            else
            {
                x.HighlightBuyButton(false);
                x.Highlight(false);
            }
        }
    }

    private void Awake()
    {
        // Seeds the pool with the buttons already under the grid, including inactive ones.
        spawned = buttonGrid.GetComponentsInChildren<ScreenGUIRecipeButton>(true).ToList();
    }

    void Update()
    {
        // Pointer-driven scrolling applies only when not using joystick control.
        if (!JoyfulInput.IsJoystickControl)
        {
            FakeCanvasPointer.ControlVerticalScroll(scroll);
        }
    }
}
