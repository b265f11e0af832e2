/*
 * Drives one recipe card's buy and upgrade controls. Init stores the recipe, the owning screen and
 * the two callbacks, wires the buttons, then calls SetActiveButton. SetActiveButton checks fame,
 * then money, then the parent's tutorial gate, and shows one of six coloured button objects along
 * with the matching cost text. Buy and Upgrade pass the action to RecipesManager and then invoke
 * the caller's callback. SetInfoButtonOnClick separately sends the info buttons to a view-switch
 * callback.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuyRecipeButton : MonoBehaviour,IHighlightable
{
    [ReadOnly] public Recipe recipe;


    [ReadOnly] public Recipe upgradedRecipe;

    public Button upgradeButton;
    public Button buyButton;
    public Button [] showUpgradeButtons;

    public GameObject upgradeGrey;
    public GameObject upgradeRed;
    public GameObject upgradeGreen;

    public GameObject buyGrey;
    public GameObject buyRed;
    public GameObject buyGreen;

    private List<GameObject> allButtons;

    public Text costValue;
    public TextMeshProUGUI fameValue;
    public Color greenTextColor;
    public Color redTextColor;
    public Color greyTextColor;
    public GameObject tutorialHighlight;
    private ScreenGUIRecipeButton parent;

    public event Action OnBuy;
    public event Action OnUpgrade;
    public event Action OnSwitchView;
    
    private bool initialized;

    /// <summary>
    /// SetActiveButton does nothing until this has run. Assigning OnBuy and OnUpgrade with =
    /// replaces earlier subscribers, and RemoveAllListeners stops repeated Init calls from stacking
    /// click handlers. When the recipe is not upgradable, upgradedRecipe and the upgrade listener
    /// keep whatever values they had before.
    /// </summary>
    public void Init(Recipe r, ScreenGUIRecipeButton parent, Action buyAction, Action upgradeAction)
    {
        allButtons = new List<GameObject>(){upgradeGrey,upgradeRed, upgradeGreen,buyGrey,buyRed,buyGreen};
        this.parent = parent;
        recipe = r;
        OnBuy = buyAction;
        buyButton.onClick.RemoveAllListeners();
        buyButton.onClick.AddListener(Buy);

        if (recipe.IsUpgradable())
        {
            GetUpgradedRecipe();
            OnUpgrade = upgradeAction;
            upgradeButton.onClick.RemoveAllListeners();
            upgradeButton.onClick.AddListener(Upgrade);
        }

        initialized = true;
        SetActiveButton();
    }

    /// <summary>
    /// Every variant is hidden first and then at most one is enabled. A known recipe with no
    /// upgrade shows no button and hides the cost. Fame is tested before money, so a recipe that
    /// lacks fame shows grey even if it is also unaffordable.
    /// </summary>
    public void SetActiveButton()
    {
        if (!initialized)
        {
            return;
        }
        costValue.gameObject.SetActive(true);
        fameValue.gameObject.SetActive(false);
        foreach (var button in allButtons)
        {
            button.SetActive(false);
        }

        if (recipe.IsKnownRecipe())
        {
            if (!recipe.IsUpgradable())
            {
                costValue.gameObject.SetActive(false);
            }
            else
            {
                // The shown price is the upgrade's base cost times the BetterRecipePrices
                // multiplier, rounded, e.g. 150 × 0.9 gives 135.
                costValue.text = Mathf.RoundToInt(upgradedRecipe.UnlockCost * SkillSystem.GetSkill<BetterRecipePrices>().GetMultipler()).ToString();
            

                if (!upgradedRecipe.HasEnoughFame())
                {
                    upgradeGrey.SetActive(true);
                    costValue.color = greyTextColor;
                    fameValue.gameObject.SetActive(true);
                    fameValue.text = upgradedRecipe.UnlockFame.ToString();
                }
                else if (!upgradedRecipe.CanAfford())
                {
                    upgradeRed.SetActive(true);
                    costValue.color = redTextColor;
                }
                else if (parent == null || parent.CanBuyInTutorial)
                {
                    upgradeGreen.SetActive(true);
                    costValue.color = greenTextColor;
                }
                else
                {
                    upgradeGrey.SetActive(true);
                    costValue.color = greyTextColor;
                }
            }       
        }
        else
        {
            costValue.text = Mathf.RoundToInt(recipe.UnlockCost * SkillSystem.GetSkill<BetterRecipePrices>().GetMultipler()).ToString();
            
            if (!recipe.HasEnoughFame())
            {
                buyGrey.SetActive(true);
                costValue.color = greyTextColor;
                fameValue.gameObject.SetActive(true);
                fameValue.text = recipe.UnlockFame.ToString();
            }
            else if (!recipe.CanAfford())
            {
                buyRed.SetActive(true);
                costValue.color = redTextColor;
            }
            else if (parent == null || parent.CanBuyInTutorial)
            {
                buyGreen.SetActive(true);
                costValue.color = greenTextColor;
            }
            else
            {
                buyGrey.SetActive(true);
                costValue.color = greyTextColor;
            }
        }
    }

    public void GetUpgradedRecipe()
    {
        // The upgrade is resolved as the template whose ID equals the recipe's UpgradeID. Init
        // calls this only for upgradable recipes.
        upgradedRecipe = RecipesManager.Me.GetRecipeTemplate(recipe.UpgradeID);
    }

    public void Buy()
    {
        // This repeats the grey tutorial state from SetActiveButton, so a click cannot get past
        // the gate.
        if (parent!=null && !parent.CanBuyInTutorial)
        {
            return;
        } 
        // The first-purchase event fires only outside sandbox mode and only while the milestone is
        // unset.
        if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstRecipeBought)&&!SandboxManager.Me.IsSandBox)
        {
            EventsManager.Me.InvokeEvent("FirstRecipeBought");
        }
        RecipesManager.Me.UnlockRecipe(recipe);
        // OnBuy is called without a null check, so Init must have received a buy action.
        OnBuy();
    }

    public void Upgrade()
    {
        if (parent!=null && !parent.CanBuyInTutorial)
        {
            return;
        }
        RecipesManager.Me.UpgradeRecipe(recipe);
        // OnUpgrade is assigned only when the recipe was upgradable at Init.
        OnUpgrade();

    }
    /// <summary>
    /// Rewires every info button to ShowAction. With darkenImage, the normal and hover tints are
    /// 0.8 and 0.7 grey; otherwise they are white and 0.9 grey.
    /// </summary>
    public void SetInfoButtonOnClick(Action action, bool darkenImage)
    {
        OnSwitchView = action;

        foreach (var button in showUpgradeButtons)
        {
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(ShowAction);
            var buttonColors = button.colors;

            buttonColors.normalColor = darkenImage ? new Color(.8f, .8f, .8f) : Color.white;
            buttonColors.highlightedColor = darkenImage ? new Color(.7f, .7f, .7f) : new Color(.9f, .9f, .9f);

            button.colors = buttonColors;                              
        }
    }

    public void ShowAction()
    {
        OnSwitchView();
    }

    public void Highlight(bool on)
    {
        tutorialHighlight.SetActive(on);
    }
}
