using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Result of a served dish: stars, scores and earnings. Closing it settles the dish's money
/// (RecipeHistory.Process); with the Refund perk the player may refund a poor dish instead.
/// </summary>
public class GUIFinalWindow : GUIGenericWindow
{
    [SerializeField] private Text dishName;
    [SerializeField] private Image dishImage;
    [SerializeField] private Image starsMask;
    [SerializeField] private Image qualityMask;
    [SerializeField] private Image realizationMask;
    [SerializeField] private Text profitText;
    [SerializeField] private Text tipText;
    [SerializeField] private Text fameText;
    [SerializeField] private Button refundButton;
    [SerializeField] private GUIMistakes mistakesUI;

    /// <summary>
    /// The dish shown and not yet settled.
    /// </summary>
    private RecipeHistory history;

    /// <summary>
    /// Raised once when the window next closes; the handlers are dropped after that.
    /// </summary>
    public event Action OnFinalWindowClosing;

    public event Action OnRefund;

    public void OpenWindow(RecipeHistory rh)
    {
        // A dish still shown is settled normally before the next one replaces it.
        if (history != null)
        {
            history.Process(false);
        }

        history = rh;
        OpenWindow();

        if (rh == null)
        {
            return;
        }

        if (dishName != null)
        {
            AutoLocalizedText localized = dishName as AutoLocalizedText;
            if (localized != null)
            {
                localized.StringID = "recipe_" + rh.ID;
                localized.Reload();
            }
            else
            {
                dishName.text = Localization.Get("recipe_" + rh.ID);
            }
        }

        Recipe template = RecipesManager.Me.GetRecipeTemplate(rh.ID);
        if (dishImage != null)
        {
            dishImage.sprite = template != null ? template.image : null;
            dishImage.enabled = dishImage.sprite != null;
        }

        // stars runs 0..10, so 10 is a full bar.
        SetFill(starsMask, rh.stars * 0.1f);
        SetFill(qualityMask, rh.tasteScore);
        SetFill(realizationMask, rh.realizationScore);

        SetText(profitText, Mathf.RoundToInt(rh.profit - rh.tip).ToString());
        SetText(tipText, Mathf.RoundToInt(rh.tip).ToString());
        SetText(fameText, rh.fameDelta > 0 ? "+" + rh.fameDelta : rh.fameDelta.ToString());

        if (refundButton != null)
        {
            refundButton.gameObject.SetActive(rh.refundNeeded);
        }

        RecipeMistakesData m = rh.mistakes;
        if (mistakesUI != null && m != null && !rh.failed && m.worstTasteComponent != null && m.worstTechnicalComponent != null && m.worstTemperatureComponent != null)
        {
            mistakesUI.SetMistakeGUI(m.worstTasteComponent.ComponentID.ToString(), m.worstTasteComponent.Worst3Tastes,
                m.worstTechnicalComponent.ComponentID.ToString(), m.worstTechnicalComponent.Worst3Technics,
                m.worstTemperatureComponent.ComponentID.ToString(), m.worstTemperatureComponent.Worst3Temperatures,
                m.unwantedProductsIDs);
        }
    }

    /// <summary>
    /// Keeps the earnings and closes.
    /// </summary>
    public void Accept()
    {
        Close(false);
    }

    /// <summary>
    /// Refunds the dish (only offered with the Refund perk) and closes.
    /// </summary>
    public void RefundDish()
    {
        if (history != null && history.refundNeeded)
        {
            Close(true);
        }
    }

    public override void CloseWindow()
    {
        Close(false);
    }

    private void Close(bool refund)
    {
        // A close during the fade-in is ignored by the base window, so nothing is settled then.
        if ((FadeIn || MoveFadeIn) && !FullyVisible)
        {
            return;
        }

        bool wasOpen = IsActive;

        if (history != null)
        {
            RecipeHistory settled = history;
            history = null;
            settled.Process(refund);
            // The serve has ended: the notebook and the pause menu open again.
            CheckoutStand.Me.DuringCheckout = false;
            if (refund && OnRefund != null)
            {
                OnRefund();
            }
        }

        base.CloseWindow();

        if (!wasOpen)
        {
            return;
        }

        Action closing = OnFinalWindowClosing;
        OnFinalWindowClosing = null;
        if (closing != null)
        {
            closing();
        }
    }

    private void Update()
    {
        if (!IsActive)
        {
            return;
        }

        if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH) || JoyfulInput.GetButtonDown("Cancel", InputLibraryType.BOTH))
        {
            Accept();
        }
    }

    private static void SetFill(Image image, float value)
    {
        if (image != null)
        {
            image.fillAmount = Mathf.Clamp01(value);
        }
    }

    private static void SetText(Text text, string value)
    {
        if (text != null)
        {
            text.text = value;
        }
    }
}
