/*
 * Shows a scored preview of a cooked dish while game time is paused. OpenWindow stages the recipe
 * at the checkout and asks RecipesManager for a preview result. ShowDataOverTime then fills the
 * quality and realization bars side by side, shows the mistakes panel, and finally fills the
 * overall bar from the star count. Closing always unpauses time. Serving instead hands the same
 * recipe to the tablet's recipe chooser. Update maps joystick buttons to close, toggle-mistakes
 * and serve, but only while no bar is animating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TelteVel;
using Random = UnityEngine.Random;

public class GUIDishAnalyzer : GUIGenericWindow
{
    [SerializeField] private Text dishName;
    [SerializeField] private Image dishImage;
    [SerializeField] private Image qualityMask;
    [SerializeField] private Image realizationMask;
    [SerializeField] private Image overallMask;
    [SerializeField] private Button guestSuggestionButton;
    [SerializeField] private Button okButton;
    [SerializeField] private GUIMistakes mistakesUI;

    /// <summary>
    /// Read from the panel's active state rather than kept as a flag, so Update's close button
    /// stays disabled whenever the mistakes panel is open.
    /// </summary>
    private bool mistakesVisible => mistakesUI.gameObject.activeSelf;
    private RecipeHistory recipeHistory;
    /// <summary>
    /// Set true when ShowDataOverTime starts and cleared by whichever fill finishes first, or by
    /// CloseWindow; while true, Update ignores all joystick input.
    /// </summary>
    private bool isBusyAnimating;
    private Recipe SelectedDish;

    public void OpenWindow(Recipe r)
    {
        OpenWindow();

        GameManager.Me.PauseTime();

        // Window opens and time pauses even when no recipe is given; only the scoring and
        // animation are skipped.
        if (r)
        {
            SelectedDish = r;

            (dishName as AutoLocalizedText).StringID = "recipe_" + r.ID;
            (dishName as AutoLocalizedText).Reload();

            dishImage.sprite = r.image;
            dishImage.enabled = dishImage.sprite != null;

            CheckoutStand.Me.PrepareDishToCheckout(r);
            // A preview: the order stays running until the dish is served.
            var list = RecipesManager.Me.EndRecipe(r, false, -1, false, true, false);
            var recipeHistory = list.FirstOrDefault();
            // A star count of 10 is the value that fills the overall bar completely (10 × 0.1 =
            // 1).
            if (recipeHistory != null && recipeHistory.stars == 10)
            {
                GamingPlatformManager.Achievements.UnlockAchievement("DISH_ANALYZER_5STAR");
            }

            // Without a history entry no animation starts, and the bars keep whatever fill they
            // had.
            if (recipeHistory != null)
            {
                StartCoroutine(ShowDataOverTime(recipeHistory));
            }

            r.finalContainer = null;
        }
    }

    /// <summary>
    /// Closes first, which unpauses time, then passes the dish to the tablet; does nothing when no
    /// dish was analyzed.
    /// </summary>
    public void ServeAnalyzed()
    {
        if (SelectedDish != null)
        {
            CloseWindow();
            CheckoutStand.Me.Tablet.GUI.ChooseRecipe(SelectedDish);
            SelectedDish = null;
        }
    }

    public void CloseSelfAndBackTablet()
    {
        // Steps the tablet back only when it is showing recipes; otherwise just this window
        // closes.
        if (CheckoutStand.Me.Tablet.GUI.CurrentMode == TabletGUI.Mode.Recipes)
        {
            CheckoutStand.Me.Tablet.GUI.Back();
        }

        CloseWindow();
    }

    public override void CloseWindow()
    {
        // Reset so joystick input works on the next open even if an animation was cut short;
        // UnpauseTime pairs with the PauseTime in OpenWindow.
        isBusyAnimating = false;
        base.CloseWindow();
        GameManager.Me.UnpauseTime();
    }

    IEnumerator ShowDataOverTime(RecipeHistory rh)
    {
        isBusyAnimating = true;
        qualityMask.fillAmount = 0;
        realizationMask.fillAmount = 0;
        overallMask.fillAmount = 0;

        // Real-time waits and unscaled deltas keep the animation running independently of
        // Time.timeScale.
        yield return new WaitForSecondsRealtime(0.5f);

        var qualEnum = FillOverTimeWithConstantUnitSpeed(qualityMask, rh.tasteScore);

        var timeEnum = FillOverTimeWithConstantUnitSpeed(realizationMask, rh.realizationScore);

        // The non-short-circuit | advances both enumerators every frame; with || the realization
        // bar would not move until the quality bar had finished.
        while (qualEnum.MoveNext() | timeEnum.MoveNext())
        {
            yield return null;
        }

        //show mistakes
        mistakesUI.SetMistakeGUI(rh.mistakes.worstTasteComponent.ComponentID.ToString(), rh.mistakes.worstTasteComponent.Worst3Tastes, 
            rh.mistakes.worstTechnicalComponent.ComponentID.ToString(), rh.mistakes.worstTechnicalComponent.Worst3Technics,
         rh.mistakes.worstTemperatureComponent.ComponentID.ToString(), rh.mistakes.worstTemperatureComponent.Worst3Temperatures,
         rh.mistakes.unwantedProductsIDs);

        yield return new WaitForSecondsRealtime(0.2f);
        // Star count maps to fill as stars × 0.1, so 7 stars fills 0.7 of the bar.
        yield return StartCoroutine(FillOverTimeWithConstantUnitSpeed(overallMask, rh.stars * 0.1f));
    }


    public void ToogleMistakes()
    {
        mistakesUI.Toggle(!mistakesVisible);
    }

    /// <summary>
    /// Moves fill toward the target at one full bar per real second (0 to 0.6 takes about 0.6 s),
    /// in either direction. It overshoots by at most one frame and then snaps to the exact clamped
    /// target.
    /// </summary>
    IEnumerator FillOverTimeWithConstantUnitSpeed(Image img, float amount)
    {
        amount = Mathf.Clamp(amount, 0, 1);
        var startValue = img.fillAmount;
        float direction = amount - startValue >= 0 ? 1 : -1;
        while (true)
        {
            yield return null;

            img.fillAmount += Time.unscaledDeltaTime * direction;
            if (direction > 0 && img.fillAmount >= amount)
            {
                break;
            }
            else if (direction < 0 && img.fillAmount <= amount)
            {
                break;
            }
        }

        img.fillAmount = amount;
        isBusyAnimating = false;
    }

    private void Update()
    {
        // The else-if chain allows at most one action per frame, and the close check comes first.
        if (JoyfulInput.IsJoystickControl && !isBusyAnimating)
        {
            if (!mistakesVisible && JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK))
            {
                CloseSelfAndBackTablet();
            }
            else if (JoyfulInput.GetButtonDown("Throw", InputLibraryType.JOYSTICK))
            {
                ToogleMistakes();
            }
            else if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
            {
                ServeAnalyzed();
            }
        }
    }
}
