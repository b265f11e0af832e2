/*
 * Fills a recipe detail panel that runs either on a TV or, with IsTV false, as a notebook page.
 * SetData is the entry point: it destroys the previous component rows and builds new ones, from
 * the recipe's description or from its dish components when there is none. It then passes the
 * recipe's product ids, grouped as ingredients, fluids and spices, to TVUIRecipeIngredientsInfo,
 * and in notebook mode fills upgrade-level icons and stats. On the TV, Update redraws the
 * remaining time whenever its text changes and swaps the timer background sprite by progress. A
 * coroutine enables the size fitters for one second and then keeps the size they computed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class TVUIRecipeInfo : MonoBehaviour
{
	[SerializeField]
	private TVUI _tv;

	public bool IsTV = true;

	[SerializeField]
	private Text timer;

	[SerializeField]
	private Text specialInstructions;

	[SerializeField]
	private Text name;

	[SerializeField]
	private Image dishPicture;

	[SerializeField]
	private Image timerBackground;

	/// <summary>
	/// Rows made by SpawnComponent; Clear destroys them at the start of each SetData so rows from
	/// an earlier recipe do not pile up.
	/// </summary>
	private List<TVUIComponentInfo> spawnedComponents = new List<TVUIComponentInfo>();

	[SerializeField]
	private TVUIComponentInfo componentInfoTemplate;

	[SerializeField]
	private Transform componentsParent;

	public TVDestruction des;

	[SerializeField]
	private Sprite normalDeselectedDish;

	[SerializeField]
	private Sprite normalSelectedDish;

	[SerializeField]
	private Sprite modifiedDeselectedDish;

	[SerializeField]
	private Sprite modifiedSelectedDish;

	[SerializeField]
	private ContentSizeFitter contentScrollSizeFitter;

	[SerializeField]
	private ContentSizeFitter ingredientScrollSizeFitter;

	[SerializeField]
	private TVUIRecipeIngredientsInfo ingredientsInfo;

	[SerializeField]
	private Scrollbar mainScroll;

	[SerializeField]
	[Header("Notebook only")]
	private Transform levelsGrid;

	[SerializeField]
	private GameObject goldLevelIcon;

	[SerializeField]
	private GameObject greyLevelIcon;

	[SerializeField]
	private Text recipeIncome;

	[SerializeField]
	private Text recipeCookies;

	[SerializeField]
	private Text recipeFame;

	private List<GameObject> spawnedLevelIcons = new List<GameObject>();

	/// <summary>
	/// -1 matches none of the ribbon types 0 to 3, so the first UpdateRibbon call always assigns a
	/// sprite.
	/// </summary>
	private int lastRibbonType = -1;

	public Sprite[] spritesToUse;

	/// <summary>
	/// Starts at int.MaxValue so the first whole-second count seen by Update differs from it and
	/// triggers UpdateRibbon.
	/// </summary>
	private int lastTime = int.MaxValue;

	public TVUI TV => _tv;

	public Recipe Recipe { get; private set; }

	public void SetData(Recipe r)
	{
		// Runs on the CoroutineManager singleton, not on this behaviour; the fitters are switched
		// on before the rows are rebuilt so the layout is measured for the new content.
		LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(DisableFitterAfterTime());
		Recipe = r;
		Clear();
		// A recipe without a Description falls back to building rows straight from its dish
		// components.
		if (Recipe.Description == null)
		{
			SetDataWithOldMethod();
		}
		else
		{
			SetDataWithDescriptions(Recipe.Description);
		}
		// The title text is then localized by the id "recipe_" plus the recipe ID, so ID 12 looks
		// up "recipe_12", and reloaded.
		PrepareIngredientsInfo(r);
		(name as AutoLocalizedText).StringID = "recipe_" + Recipe.ID;
		(name as AutoLocalizedText).Reload(string.Empty);
		if (Recipe.image)
		{
			dishPicture.enabled = true;
			dishPicture.sprite = Recipe.image;
		}
		else
		{
			dishPicture.enabled = false;
		}
		// Stats and level icons are filled only in notebook mode and only outside sandbox mode.
		if (!IsTV && !LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
		{
			timer.text = Recipe.TimeToMinuteString(Recipe.estimatedTime);
			// Level icons appear when the recipe can still be upgraded or is already above tier 1,
			// so the final tier of a chain still shows its icons.
			if (r.IsUpgradable() || r.UpgradeTier > 1)
			{
				levelsGrid.gameObject.SetActive(value: true);
				// Old icons are destroyed first so calling SetData again does not add a second row
				// of icons.
				foreach (GameObject spawnedLevelIcon in spawnedLevelIcons)
				{
					UnityEngine.Object.Destroy(spawnedLevelIcon);
				}
				spawnedLevelIcons.Clear();
				Recipe recipeTemplate;
				// All the work is in the loop header: it follows UpgradeID links until it reaches
				// a recipe that is not upgradable, whose UpgradeTier is then the number of tiers
				// in the chain.
				for (recipeTemplate = r; recipeTemplate.IsUpgradable(); recipeTemplate = LanleTix.Singleton<RecipesManager>.Me.GetRecipeTemplate(recipeTemplate.UpgradeID))
				{
				}
				int upgradeTier = recipeTemplate.UpgradeTier;
				for (int i = 1; i <= upgradeTier; i++)
				{
					// Tiers up to the recipe's own tier are gold and the rest grey; a tier 2
					// recipe in a 4-tier chain gets gold, gold, grey, grey.
					spawnedLevelIcons.Add(UnityEngine.Object.Instantiate((i > r.UpgradeTier) ? greyLevelIcon : goldLevelIcon, levelsGrid));
				}
				foreach (GameObject levelIcon in spawnedLevelIcons)
				{
					levelIcon.transform.localScale *= 2f;
				}
			}
			else
			{
				levelsGrid.gameObject.SetActive(value: false);
			}
			recipeIncome.text = Recipe.profit.ToString();
			recipeCookies.text = Recipe.expAdd.ToString();
			recipeFame.text = Recipe.baseFameGain.ToString();
		}
		// Skipped when no timer background is assigned; in sandbox mode the background is hidden,
		// otherwise shown.
		if (timerBackground != null)
		{
			if (LanleTix.Singleton<SandboxManager>.Me.IsSandBox)
			{
				timerBackground.gameObject.SetActive(value: false);
			}
			else
			{
				timerBackground.gameObject.SetActive(value: true);
			}
		}
		// Resets the main scroll to the value 1 end for the new content.
		mainScroll.value = 1f;
	}

	/// <summary>
	/// Waits one second of scaled time, then turns each fitter off; the sizeDelta is read before
	/// disabling and written back after, so the size the fitter computed stays fixed.
	/// </summary>
	private IEnumerator DisableFitterAfterTime()
	{
		contentScrollSizeFitter.enabled = true;
		ingredientScrollSizeFitter.enabled = true;
		yield return new WaitForSeconds(1f);
		Vector2 temp = ((RectTransform)contentScrollSizeFitter.transform).sizeDelta;
		contentScrollSizeFitter.enabled = false;
		((RectTransform)contentScrollSizeFitter.transform).sizeDelta = temp;
		Vector2 temp2 = ((RectTransform)ingredientScrollSizeFitter.transform).sizeDelta;
		ingredientScrollSizeFitter.enabled = false;
		((RectTransform)ingredientScrollSizeFitter.transform).sizeDelta = temp2;
	}

	/// <summary>
	/// worldPositionStays false makes the copy take its local layout values under componentsParent
	/// instead of keeping its world position.
	/// </summary>
	private TVUIComponentInfo SpawnComponent()
	{
		TVUIComponentInfo component = UnityEngine.Object.Instantiate(componentInfoTemplate);
		component.transform.SetParent(componentsParent, worldPositionStays: false);
		return component;
	}

	/// <summary>
	/// Only the TV view updates here; it stops when the TV is broken or no recipe is set. Comparing
	/// text means the ribbon work runs only when the displayed time string changes.
	/// </summary>
	public void Update()
	{
		if (des && des.Broken)
		{
			return;
		}
		if (!Recipe)
		{
			return;
		}
		if (!IsTV)
		{
			return;
		}
		string text = Recipe.TimeToMinuteString(Recipe.RemainingTime);
		if (timer.text != text)
		{
			timer.text = text;
			// Fraction of the time left: estimatedTime 60 and currentTime 45 give 0.25, which
			// SetProgress shows as yellow; an overrun makes it negative.
			float progress = (Recipe.estimatedTime - Recipe.currentTime) / Recipe.estimatedTime;
			SetProgress(progress);
			// Cast truncates toward zero, so the ribbon check runs at most once per whole-second
			// change of the remaining time.
			int remainingSeconds = (int)Recipe.RemainingTime;
			if (remainingSeconds != lastTime)
			{
				// Runs after SetProgress, so on a frame where the ribbon type changes the
				// spritesToUse sprite replaces the TV ribbon sprite just set.
				UpdateRibbon(progress);
				lastTime = remainingSeconds;
			}
		}
	}

	/// <summary>
	/// Returns the TV to its grid view; does nothing without a TV.
	/// </summary>
	public void Back()
	{
		if (TV)
		{
			TV.ShowGrid();
		}
	}

	/// <summary>
	/// Strict thresholds: above 0.5 is green, above 0.2 yellow, above 0 orange, and 0 or below
	/// subzero; exactly 0.5 gives yellow.
	/// </summary>
	public void SetProgress(float value)
	{
		if (!TV)
		{
			return;
		}
		TVUI.SpritesBase.RibbonsBase recipeRibbons = TV.Sprites.recipeRibbons;
		if (value > 0.5f)
		{
			SetRibbon(recipeRibbons.green);
		}
		else if (value > 0.2f)
		{
			SetRibbon(recipeRibbons.yellow);
		}
		else if (value > 0f)
		{
			SetRibbon(recipeRibbons.orange);
		}
		else
		{
			SetRibbon(recipeRibbons.subzero);
		}
	}

	private void SetRibbon(Sprite s)
	{
		timerBackground.sprite = s;
	}

	/// <summary>
	/// Destroys the GameObject of each row, not just the component, then empties the list.
	/// </summary>
	private void Clear()
	{
		foreach (TVUIComponentInfo spawnedComponent in spawnedComponents)
		{
			UnityEngine.Object.Destroy(spawnedComponent.gameObject);
		}
		spawnedComponents.Clear();
	}

	/// <summary>
	/// Collects product ids from each quality requirement, its taste requirements and its possible
	/// wanted tastes, drops duplicates and id 103, and sorts them so icons within each group appear
	/// in ascending id order.
	/// </summary>
	public void PrepareIngredientsInfo(Recipe r)
	{
		List<int> productIds = new List<int>();
		foreach (DishComponent dishComponent in r.dishComponents)
		{
			foreach (DishComponentQualityRequirements qualityRequirement in dishComponent.qualityRequirements)
			{
				productIds.Add(qualityRequirement.productID);
				foreach (DishComponentTasteDescription tasteRequirement in qualityRequirement.tasteRequirements)
				{
					productIds.Add(tasteRequirement.productID);
				}
				productIds.AddRange(qualityRequirement.possibleWantedTastes);
			}
		}
		List<int> uniqueIds = new List<int>();
		// Duplicates are removed with List.Contains while keeping first-seen order; ids 5, 3, 5,
		// 103, 1 become 5, 3, 1 and after sorting 1, 3, 5.
		for (int i = 0; i < productIds.Count; i++)
		{
			if (!uniqueIds.Contains(productIds[i]) && productIds[i] != 103)
			{
				uniqueIds.Add(productIds[i]);
			}
		}
		uniqueIds.Sort();
		List<ProductGroup> productGroups = new List<ProductGroup>();
		List<ProductGroup> ingredients = new List<ProductGroup>();
		List<ProductGroup> fluids = new List<ProductGroup>();
		List<ProductGroup> spices = new List<ProductGroup>();
		for (int j = 0; j < uniqueIds.Count; j++)
		{
			productGroups.Add(LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(uniqueIds[j]));
		}
		for (int k = 0; k < productGroups.Count; k++)
		{
			// Spice is tested first, so a group flagged both spice and fluid is listed as a spice.
			if (productGroups[k].spice)
			{
				spices.Add(productGroups[k]);
			}
			else if (productGroups[k].fluid)
			{
				fluids.Add(productGroups[k]);
			}
			else
			{
				ingredients.Add(productGroups[k]);
			}
		}
		productGroups.Clear();
		// The list order ingredients, fluids, spices is the order the groups are laid out, with
		// separators between them.
		ingredientsInfo.FillIngredients(new List<List<ProductGroup>>
		{
			ingredients,
			fluids,
			spices
		});
	}

	/// <summary>
	/// Maps progress to types 3 to 0 with the same thresholds as SetProgress; type 3 uses
	/// spritesToUse[0] and type 0 uses spritesToUse[3], so the array needs at least four entries.
	/// The sprite is set only when the type changes.
	/// </summary>
	private void UpdateRibbon(float value)
	{
		int ribbonType = 0;
		if (value > 0.5f)
		{
			ribbonType = 3;
		}
		else if (value > 0.2f)
		{
			ribbonType = 2;
		}
		else if (value > 0f)
		{
			ribbonType = 1;
		}
		else
		{
			ribbonType = 0;
		}
		if (ribbonType != lastRibbonType)
		{
			switch (ribbonType)
			{
			case 3:
				timerBackground.sprite = spritesToUse[0];
				break;
			case 2:
				timerBackground.sprite = spritesToUse[1];
				break;
			case 1:
				timerBackground.sprite = spritesToUse[2];
				break;
			case 0:
				timerBackground.sprite = spritesToUse[3];
				break;
			}
			lastRibbonType = ribbonType;
		}
	}

	/// <summary>
	/// Components with the most actions come first; the quality tips SetData hands back are not
	/// used here.
	/// </summary>
	private void SetDataWithOldMethod()
	{
		List<DishComponent> list = (from x in Recipe.dishComponents
			orderby x.actions.Count descending
			select x).ToList();
		for (int i = 0; i < list.Count; i++)
		{
			DishComponent dishComponent = list[i];
			TVUIComponentInfo tVUIComponentInfo = SpawnComponent();
			tVUIComponentInfo.SetData(dishComponent, out var normalQualityTips, out var modifiedQualityTips);
			spawnedComponents.Add(tVUIComponentInfo);
		}
	}

	/// <summary>
	/// One row per description component, in the order the description lists them.
	/// </summary>
	private void SetDataWithDescriptions(RecipeDescriptions.RecipeDescription description)
	{
		for (int i = 0; i < description.RecipeComponents.Count; i++)
		{
			TVUIComponentInfo tVUIComponentInfo = SpawnComponent();
			tVUIComponentInfo.SetData(description.RecipeComponents[i]);
			spawnedComponents.Add(tVUIComponentInfo);
		}
	}
}
