/*
 * Plain class that wraps a recipe buy button built in code. The constructor wires the click, hides
 * the button once the recipe is known, and shows the price scaled by BetterRecipePrices. The owner
 * must call Update regularly to refresh interactability.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RecipeBuyButton
{
    public event Action OnBuy;

	public Button Button;
	public Image CurrencyIcon;
    public Image FameIcon;
	public Text CostText;
    public Text FameText;

	public Recipe Recipe;

	public RecipeBuyButton(Recipe r, Button button, Text costText, Image currencyIcon)
	{
		Recipe = r;
		Button = button;
		CostText = costText;
		CurrencyIcon = currencyIcon;

		Button.onClick.AddListener(Buy);

		SetWasBought(Recipe.IsKnownRecipe());
		CostText.text = ((int)Mathf.Round(Recipe.UnlockCost * SkillSystem.GetSkill<BetterRecipePrices>().GetMultipler())).ToString();
	}

	void SetWasBought(bool bought)
	{
		Button.gameObject.SetActive(!bought);
	}

    void SetCanBuy(bool canBuy)
	{
	    if (canBuy)
	    {
	        CurrencyIcon.color = new Color( 1f,1f,1f,1f);
	    }
	    else
	    {
            // When the recipe cannot be unlocked, the currency icon dims to translucent grey and
            // the button is disabled.
            CurrencyIcon.color = new Color(0.7f, 0.7f, 0.7f, 0.36f);
        }

	    Button.interactable = canBuy;
    }

    public void Update()
    {
        if (Button.gameObject.activeInHierarchy)
            SetCanBuy(Recipe.CanBeUnlocked());
    }

	public void Buy()
	{
	    if (!PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstRecipeBought))
	    {
	        EventsManager.Me.InvokeEvent("FirstRecipeBought");
	    }
		RecipesManager.Me.UnlockRecipe(Recipe);
		// Adds the negated scaled price, e.g. a cost of 200 with a 0.75 multiplier removes 150
		// points.
		PlayerStats.Me.AddCookingPoints( (int)Mathf.Round(-Recipe.UnlockCost * SkillSystem.GetSkill<BetterRecipePrices>().GetMultipler() ));

		SetWasBought(Recipe.IsKnownRecipe());

		OnBuy?.Invoke();
	}
}
