/*
 * Shows ingredient icons in groups split by separators, reusing pooled objects. FillIngredients
 * grows the pools to fit, hides every item, then turns on and orders only the ones needed.
 * UpdateUI then resets the scrollbar and enables the content size fitter, which a scheduled call
 * turns off 0.1 seconds later while keeping the size it computed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TVUIRecipeIngredientsInfo : MonoBehaviour
{
	[SerializeField]
	private TVUIIngredient ingredientPrefab;

	[SerializeField]
	private GameObject separatorPrefab;

	[SerializeField]
	private Transform ingredientsParent;

	public List<TVUIIngredient> ingredients = new List<TVUIIngredient>();

	public List<GameObject> separators = new List<GameObject>();

	[SerializeField]
	private ContentSizeFitter contentFitter;

	[SerializeField]
	private Scrollbar scroll;

	/// <summary>
	/// The setter acts only on a change of state; enabling schedules SaveAndDisableContentFitter
	/// 0.1 seconds later, so the fitter runs only briefly after each fill.
	/// </summary>
	private bool ContentFitterActive
	{
		get
		{
			return contentFitter.enabled;
		}
		set
		{
			if (contentFitter.enabled != value)
			{
				contentFitter.enabled = value;
				if (contentFitter.enabled)
				{
					LanleTix.Singleton<CoroutineManager>.Me.StartWaitForSeconds(SaveAndDisableContentFitter, 0.1f);
				}
			}
		}
	}

	private void SpawnAdditionalIngredient()
	{
		ingredients.Add(UnityEngine.Object.Instantiate(ingredientPrefab, ingredientsParent));
	}

	private void SpawnAdditionalSeparator()
	{
		separators.Add(UnityEngine.Object.Instantiate(separatorPrefab, ingredientsParent));
	}

	public void FillIngredients(List<List<ProductGroup>> productGroups)
	{
		int ingredientCount = 0;
		foreach (List<ProductGroup> productGroup in productGroups)
		{
			ingredientCount += productGroup.Count;
		}
		while (ingredients.Count < ingredientCount)
		{
			SpawnAdditionalIngredient();
		}
		// One separator is needed between each pair of neighbouring groups, so three groups need
		// two.
		while (separators.Count < productGroups.Count - 1)
		{
			SpawnAdditionalSeparator();
		}
		foreach (TVUIIngredient ingredient in ingredients)
		{
			ingredient.gameObject.SetActive(value: false);
		}
		foreach (GameObject separator in separators)
		{
			separator.gameObject.SetActive(value: false);
			// Each separator is moved to the end of the parent so the ones used below can be put
			// back at their computed index.
			separator.transform.SetSiblingIndex(ingredientsParent.childCount - 1);
		}
		int ingredientIndex = 0;
		int placedSeparators = 0;
		for (int i = 0; i < productGroups.Count; i++)
		{
			// A separator goes before group i only when that group has items; its sibling index
			// counts icons and separators already placed. Group sizes 2, 0, 1 put separators[1] at
			// index 2 and leave separators[0] hidden.
			if (i != 0 && productGroups[i].Count > 0)
			{
				separators[i - 1].gameObject.SetActive(value: true);
				separators[i - 1].transform.SetSiblingIndex(ingredientIndex + placedSeparators);
				placedSeparators++;
			}
			for (int j = 0; j < productGroups[i].Count; j++)
			{
				ingredients[ingredientIndex].gameObject.SetActive(value: true);
				ingredients[ingredientIndex].FillData(productGroups[i][j].icon, Localization.Get("product_" + productGroups[i][j].id));
				ingredientIndex++;
			}
		}
		UpdateUI();
	}

	/// <summary>
	/// The size is read before the fitter is turned off and written back after, so the layout keeps
	/// the size the fitter produced.
	/// </summary>
	private void SaveAndDisableContentFitter()
	{
		Vector2 sizeDelta = ((RectTransform)contentFitter.transform).sizeDelta;
		ContentFitterActive = false;
		((RectTransform)contentFitter.transform).sizeDelta = sizeDelta;
	}

	private void UpdateUI()
	{
		scroll.value = 1f;
		ContentFitterActive = true;
	}
}
