using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CS.Quests;

/// <summary>
/// Checks if tablet is in pos in or out
/// </summary>
public class CSTFCInTablet : CSQuestCondition
{
	/// <summary>
	/// Expected locked state of the tablet
	/// </summary>
	[SerializeField] private bool inOut;
	
	/// <summary>
	/// For CS Quest base 
	/// </summary>
	public override void Apply()
	{
		base.Apply();
		
		// The checkout quest entry is only shown when the tablet is expected locked on; Check
		// still finishes quests in both modes.
		if (inOut)
		{
			createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[] { "quest_checkout" }, new string[0]));
		}
	}

	/// <summary>
	/// Checks state, part of interface
	/// </summary>
	/// <returns></returns>
	public override bool Check()
	{
		// True as soon as the locked state equals inOut, so with inOut false it can pass at once
		// if the tablet is already unlocked.
		if (CheckoutStand.Me.Tablet.GUI.LockedOn == inOut)
        {
            FinishQuests();
            return true;
        }
		
		return false;
	}
}
/// <summary>
/// Check if container has fluid that is mixture and have enough quantity
/// </summary>
public class CSTFCMixtureInContainer : CSTFCContainerStateBase
{
    /// <summary>
    /// Minimum quantity to get true on check
    /// </summary>
    public float minimumQuantity = 10;

    /// <summary>
    /// Checks container for mixture with quantity above minimum
    /// </summary>
    /// <param name="container">Container</param>
    /// <returns></returns>
    public override bool Check(Container container)
    {
        // Only the first mixture entry is read; if several entries share the mixture ID, the later
        // ones are ignored.
        var currentMilk = container.virtualProductPartStats.Where(x => x.productID == Constants.Me.fluidInfos.MixtureID)
                                                           .Select(x => new { id = x.productID, quantity = x.quantity })
                                                           .FirstOrDefault();
        if (currentMilk != null)
        {
            // Strictly greater: with the default of 10, a quantity of exactly 10 fails.
            return (currentMilk.quantity > minimumQuantity);
        }
        return false;
    }
}
/// <summary>
/// Object in area condition
/// </summary>
public class CSTFCObjectInArea : MonoBehaviour, ICookSchoolTaskFinishCondition
{
    /// <summary>
    /// Id of type of object
    /// </summary>
    public ObjectType objectType;

    /// <summary>
    /// Looking for object with this id in specific area
    /// </summary>
    public int objectId;

    /// <summary>
    /// Area
    /// </summary>
    private new Collider collider;

    /// <summary>
    /// Objects that we are looking for
    /// </summary>
    private IEnumerable selectedObjects;

    /// <summary>
    /// Fins collider
    /// </summary>
    private void Awake()
    {
        // Only the first collider in the children defines the area; others are ignored.
        collider = GetComponentInChildren<Collider>();
    }

    /// <summary>
    /// Finds all selected objects on scene
    /// </summary>
    private void Start()
    {
        // Objects are gathered once, so objects created later, such as bought ones, are never
        // seen.
        selectedObjects = ExistingObjects(objectType);
    }

    /// <summary>
    /// Auto checking by Cook School Setup Lesson
    /// </summary>
    /// <returns></returns>
    public bool Check()
    {
        if (selectedObjects == null)
        {
            // Null here means an ObjectType that has no case; an ID with no matching objects gives
            // an empty sequence and the check just returns false.
            throw new System.Exception("FenrezaException: you tried to find not existing object.");
        }

        foreach (Component obj in selectedObjects)
        {
            if (obj != null)
            {
                // Tests the object's pivot point against the axis-aligned bounds, not its full
                // shape.
                if (collider.bounds.Contains(obj.transform.position))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns every type of selected objects
    /// </summary>
    /// <returns>Different objects to check</returns>
    protected IEnumerable ExistingObjects(ObjectType type)
    {
        switch (type)
        {
            case ObjectType.Product:
                return FindObjectsOfType<Product>().Where(x => x.ID == objectId);
            case ObjectType.ProductPart:
                return FindObjectsOfType<ProductPart>().Where(x => x.ID == objectId);
            case ObjectType.Container:
                return FindObjectsOfType<Container>().Where(x => x.id == objectId);
            case ObjectType.MovableTool:
                return FindObjectsOfType<MovableTool>().Where(x => x.id == objectId);
            case ObjectType.BoxOfStuff:
                return FindObjectsOfType<BoxOfStuff>().Where(x => x.id == objectId);
			default:
				return null;
        }
    }
}
/// <summary>
/// Checks if player has notebook open
/// </summary>
public class CSTFCOpenNotebook : CSQuestCondition
{
	/// <summary>
	/// Adds quest
	/// </summary>
	public override void Apply()
	{
		base.Apply();
		// A single empty target id is passed instead of an empty array.
		createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[] { "quest_open_notebook" }, new string[] { string.Empty }));
	}

	/// <summary>
	/// Checks if notebook is active, part of interface
	/// </summary>
	/// <returns></returns>
	public override bool Check()
	{
		if (ScreenGUI.Me.IsActive)
		{
			FinishQuests();
			return true;
		}
		return false;
	}
}
/// <summary>
/// True if player collider is inside last waypoint's collider
/// </summary>
public class CSTFCPlayerInArea : MonoBehaviour, ICookSchoolTaskFinishCondition
{
	/// <summary>
	/// Auto checking by Cook School Setup Lesson
	/// </summary>
	/// <returns></returns>
	public bool Check()
	{
		Collider[] col = GetComponentsInChildren<Collider>();
		// GetComponentsInChildren returns an empty array rather than null, so with no colliders
		// the loop runs zero times and the result is false.
		if (col == null)
		{
			Debug.LogError("CSTFCPlayerInArea has no collider attached");
			return false;
		}
    bool inside = false;
    foreach (var collider in col)
      {
		var bounds = collider.bounds;
		var checkedPosition = Player.Me.transform.position;
		// Height is ignored: the player's y is moved to the box centre, so only the horizontal
		// position decides.
		checkedPosition.y = bounds.center.y;
		inside |= bounds.Contains(checkedPosition);
      }
		return inside;
    }
}
/// <summary>
/// Checks the mass of products in container
/// </summary>
public class CSTFCProductAmountByMassInContainer : CSTFCProductPartsInContainerBase
{
	/// <summary>
	/// Accepted minimal amount
	/// </summary>
	public float requiredAmount;
    /// <summary>
    /// Type of check condition
    /// </summary>
    public InequalityCondition condition = InequalityCondition.GreaterThan;

	/// <summary>
	/// Checks the mass of the products
	/// </summary>
	/// <param name="container">Container to check</param>
	/// <returns></returns>
	public override bool Check(Container container)
	{
		// A null container counts as not met.
		if (container == null) return false;
		List<ProductPart> parts = CookSchoolUtils.GetProductPartsOfIdsFromContainer(container, acceptedProducts);
		// Example: parts of mass 0.2 and 0.35 sum to 0.55.
		float mass = parts.Sum(x => x.GetMass());
		if (condition == InequalityCondition.GreaterThan)
        return mass > requiredAmount;
	else if (condition == InequalityCondition.LessThan)
        return mass < requiredAmount;
    // Any condition other than GreaterThan or LessThan never passes.
    return false;
	}
}
/// <summary>
/// Condition true if product parts are or are not in container
/// </summary>
public class CSTFCProductPartsCountInContainer : CSTFCProductPartsInContainerBase
{
	/// <summary>
	/// Required count of parts in container
	/// </summary>
	public int requiredCount;
	/// <summary>
	/// Required equal condition
	/// </summary>
	[EnumFlag] public EqualityCondition condition = EqualityCondition.GreaterThan;

	/// <summary>
	/// Ids of parts for texts to highlight
	/// </summary>
	public string[] textIds;
	/// <summary>
	/// Ids of objects to highlight
	/// </summary>
	public string[] targetIds;

	/// <summary>
	/// Adds quest
	/// </summary>
	public override void Apply()
	{
		base.Apply();
		createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, textIds, targetIds));
	}

	/// <summary>
	/// Checks count of the product parts in container
	/// </summary>
	/// <param name="container">Container to check</param>
	/// <returns></returns>
	public override bool Check(Container container)
	{
		if (container == null) return false;
		List<ProductPart> parts = CookSchoolUtils.GetProductPartsOfIdsFromContainer(container, acceptedProducts);
		int count = parts.Count;
		bool answer = false;
		// The condition is a flag set, so Equal together with GreaterThan means "at least
		// requiredCount".
		if ((condition & EqualityCondition.Equal) > 0)
			answer |= count == requiredCount;
		if ((condition & EqualityCondition.GreaterThan) > 0)
			answer |= count > requiredCount;
		if ((condition & EqualityCondition.LessThan) > 0)
			answer |= count < requiredCount;
		// Quests finish the first time the count matches and are not reopened if it later stops
		// matching.
		if (answer) FinishQuests();
		return answer;
	}
}
/// <summary>
/// Base for condition for checking product part in container states
/// </summary>
public class CSTFCProductPartsInContainerBase : CSTFCContainerStateBase {
	/// <summary>
	/// Products of this ids will be accepted to check
	/// </summary>
	public int[] acceptedProducts;
}
/// <summary>
/// Check if max mass of product inside container is less than maxMass
/// </summary>
public class CSTFCProductPartsMaxMassInContainer : CSTFCProductPartsInContainerBase
{
	/// <summary>
	/// Max mass that accepted
	/// </summary>
	public float maxMass = 0.1f;

	/// <summary>
	/// If true, then if there is no products in container we will return true, if false then also false
	/// </summary>
	public bool trueIfNoParts;

	/// <summary>
	/// Checks the mass of the products
	/// </summary>
	/// <param name="container">Container to check</param>
	/// <returns></returns>
	public override bool Check(Container container)
	{
		if (container == null) return false;
		List<ProductPart> parts = CookSchoolUtils.GetProductPartsOfIdsFromContainer(container, acceptedProducts);
		// An empty container returns trueIfNoParts instead of comparing against a maximum of zero.
		if (parts.Count == 0) return trueIfNoParts;
		float curMaxMass = 0;
		
		foreach (var part in parts)
		{
		    float mass = part.GetMass();
		    if (mass > curMaxMass) curMaxMass = mass;
		}

		// Strict: the heaviest part must weigh less than maxMass. Example: parts of 0.05 and 0.12
		// with maxMass 0.1 fail.
		return curMaxMass < maxMass;

	}
}
/// <summary>
/// Condition for checking 
/// </summary>
public class CSTFCProductPartsWithSpices : CSQuestCondition
{
	/// <summary>
	/// Main product id
	/// </summary>
	[SerializeField]
	private int mainProductId;

	/// <summary>
	/// Products with id
	/// </summary>
	private List<ProductPart> products = new List<ProductPart>();

	/// <summary>
	/// Ids of spices
	/// </summary>
	[SerializeField]
	private List<int> spiceIds;

	/// <summary>
	/// Minimum quantities of spices
	/// </summary>
	[SerializeField]
	private List<float> spiceQuantities;
	
	/// <summary>
	/// Init products
	/// </summary>
	private void Start()
	{
	    // Only parts that exist at start are tracked; OnBuy refreshes the list when the main
	    // product is bought.
	    products = FindObjectsOfType<ProductPart>().Where(x => x.ID == mainProductId).ToList();
	}
	
	/// <summary>
	/// Adds quest
	/// </summary>
	public override void Apply()
	{
		base.Apply();
		// spiceQuantities must have at least as many entries as spiceIds, and quest i lines up
		// with spice i.
		for (int i = 0; i < spiceIds.Count; i++)
			createdQuests.Add(QuestsPanel.Me.ReportQuestSeasonWithSpices(TargetStep, "product_" + mainProductId, "product_" + spiceIds[i], spiceQuantities[i]));

		Register();
	}

	/// <summary>
	/// Checks state, part of interface
	/// </summary>
	/// <returns></returns>
	public override bool Check()
	{
		foreach (ProductPart pro in products)
		{
			// Quantities are rounded before comparing. Example: 1.6 rounds to 2 and so meets a
			// minimum of 2.
			List<ProductIdQuantityPair<int, float>> parts = pro.virtualProductPartStats.Select(x => new ProductIdQuantityPair<int, float>(x.productID, Mathf.Round(x.quantity))).ToList();
			for (int i = 0; i < spiceIds.Count; i++)
				if (parts.Any(x => x.productID == spiceIds[i] && x.quantity >= spiceQuantities[i]))
				{
					// The quest index equals the spice index, which relies on base.Apply adding no
					// quests of its own.
					createdQuests[i].FinishQuest();
					Unregister();
				}
		}
        // All() is true for an empty list, so with no spices this passes at once.
        if (createdQuests.All(x => x.Done))
            return true;
        return false;
	}

    /// <summary>
    /// When product is bought we need to refresh the collection
    /// </summary>
    /// <param name="p"></param>
    private void OnBuy(Clickable p)
    {
        if (p is Product && (p as Product).ID == mainProductId)
        {
            products = FindObjectsOfType<ProductPart>().Where(x => x.ID == mainProductId).ToList();
        }
    }

    /// <summary>
    /// Subscribes
    /// </summary>
    private void Register()
    {
        Product.OnBuy += OnBuy;
        GUIBoxOfStuff.OnBuy += OnBuy;
    }

    /// <summary>
    /// Unsubscribes
    /// </summary>
    private void Unregister()
    {
        Product.OnBuy -= OnBuy;
        GUIBoxOfStuff.OnBuy -= OnBuy;
    }

    /// <summary>
    /// Unsubscribes
    /// </summary>
    private void OnDestroy()
    {
        Unregister();
    }
}
/// <summary>
/// Condition for checking product parts with spices in container
/// </summary>
public class CSTFCProductPartsWithSpicesInContainer : CSTFCProductPartsInContainerBase
{
	/// <summary>
	/// This condition will return true for one and false for all by default
	/// </summary>
	public RangeCondition howManyProductsCondition;

	/// <summary>
	/// Accepted spices ids
	/// </summary>
	public int[] spiceIds;
	/// <summary>
	/// Required spice minimal quantities
	/// </summary>
	public float[] spiceMinAmounts;
		
	
	/// <summary>
	/// Checks products with specified spices in container
	/// </summary>
	/// <param name="c"></param>
	/// <returns></returns>
	public override bool Check(Container c)
	{
		// An empty acceptedProducts means every part in the container is checked.
		List<ProductPart> parts = (acceptedProducts.Length > 0) ? c.Parts.Where(x => acceptedProducts.Contains(x.ID)).ToList() : c.Parts;

		if (parts.Count == 0)
			return false;
		foreach (ProductPart pp in parts)
		{
			bool spicesAllright = true;
			IdQuantityPair<int, float>[] spices = pp.virtualProductPartStats.Select(x => new IdQuantityPair<int, float>(x.productID, x.quantity)).ToArray();
			// A part with no spice stats fails, even when spiceIds is empty.
			if (spices.Length == 0)
			{
				spicesAllright = false;
			}
			else
			{
				// Pairs are checked only up to the shorter of the two arrays.
				for (int i = 0; i < spiceIds.Length && i < spiceMinAmounts.Length; i++)
				{
					if (!spices.Any(x => x.id == spiceIds[i] && x.quantity >= spiceMinAmounts[i]))
					{
						spicesAllright = false;
						break;
					}
				}
			}
			if (howManyProductsCondition == RangeCondition.Any)
			{
				if (spicesAllright)
					return true;
			}
			else
			{
				if (!spicesAllright)
					return false;
			}
		}
		// Any: no part qualified. Otherwise every part passed.
		if (howManyProductsCondition == RangeCondition.Any)
			return false;
		return true;
	}
}
/// <summary>
/// Condition for checking product temperature in container
/// </summary>
public class CSTFCProductPartsWithTemperatureInContainer : CSTFCProductPartsInContainerBase
{
	/// <summary>
	/// Accepted temperature
	/// </summary>
	public float temperature;
	/// <summary>
	/// This condition will return true for one and false for all by default
	/// </summary>
	public RangeCondition howManyProductsCondition;
	/// <summary>
	/// Logical temperature condition
	/// </summary>
	public InequalityCondition temperatureCondition = InequalityCondition.GreaterThan;

	/// <summary>
	/// Checks condition in container
	/// </summary>
	/// <param name="container">Container to check</param>
	/// <returns></returns>
	public override bool Check(Container container)
	{
		IEnumerable<ProductPart> parts = (acceptedProducts.Length > 0) ? container.Parts.Where(x => acceptedProducts.Contains(x.ID)) : container.Parts;

		// An empty selection is false in both modes, so "all" never holds for an empty container.
		if (parts.Count() == 0)
			return false;

		foreach (ProductPart pp in parts)
		{
			// Strict comparisons: a temperature exactly equal to the target fails.
			bool checkTemperature = ((temperatureCondition == InequalityCondition.GreaterThan) ? pp.Temperature > temperature : pp.Temperature < temperature);
			if (howManyProductsCondition == RangeCondition.Any)
			{
				if (checkTemperature)
					return true;
			}
			else
			{
				if (!checkTemperature)
					return false;
			}
		}
		if (howManyProductsCondition == RangeCondition.Any)
			return false;
		return true;
	}
}
/// <summary>
/// Checks thermal goodness of product part
/// </summary>
public class CSTFCProductPartsWithThermalGoodness : CSQuestCondition
{
	/// <summary>
	/// Id of a product to check goodness
	/// </summary>
	public int productId;
	/// <summary>
	/// Type of goodness to check
	/// </summary>
	public GoodnesType goodnessType;
	/// <summary>
	/// Requested thermal goodness
	/// </summary>
	public float thermalGoodness;
	/// <summary>
	/// This condition will return true for one and false for all by default.
	/// </summary>
	public RangeCondition howManyProductsCondition;
	/// <summary>
	/// Changes icons and text
	/// </summary>
	public bool flip;
	/// <summary>
	/// Checks only required product id, but uses other product info
	/// </summary>
	public bool useOtherProductInfo;
	/// <summary>
	/// Id of the product 
	/// </summary>
	public int otherProductId;
	/// <summary>
	/// Temperature condition
	/// </summary>
	public EqualityCondition temperatureCondition = EqualityCondition.GreaterThan;

	/// <summary>
	/// Product parts to check
	/// </summary>
	private List<ProductPart> parts = new List<ProductPart>();

    /// <summary>
    /// Creates quest icon
    /// </summary>
    public bool createQuests = true;

	/// <summary>
	/// Adds quest
	/// </summary>
	public override void Apply()
	{
		base.Apply();
		parts = FindObjectsOfType<ProductPart>().Where(x => x.ID == productId).ToList();
		if (createQuests)
		{
			if (flip)
				createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[]{ "quest_flip" }, new string[]{ "product_" + productId }));	
			else
				createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[]{ ThermalID() }, new string[]{ "product_" + (useOtherProductInfo ? otherProductId : productId) }));
		}
	}

	/// <summary>
	/// Checks quest, part of interface
	/// </summary>
	public override bool Check()
	{
		// Parts are looked up again when the list is empty, but the method returns false this
		// frame, so success comes one check later at the earliest.
		if (parts.Count == 0)
		{
			parts = FindObjectsOfType<ProductPart>().Where(x => x.ID == productId).ToList();
			return false;
		}
		foreach (ProductPart part in parts)
		{
			float temp = part.stats.thermalGoodness.GetAverageValue(goodnessType);
			// Equal compares floats exactly; any value other than Equal or GreaterThan acts as
			// LessThan.
			bool checkTemp = (temperatureCondition == EqualityCondition.Equal) ? temp == thermalGoodness : (temperatureCondition == EqualityCondition.GreaterThan) ? temp > thermalGoodness : temp < thermalGoodness;
			if (howManyProductsCondition == RangeCondition.Any)
			{
				if (checkTemp)
				{
                    // ! Condition true & creating quests
					if (createQuests)
                        FinishQuests();
					return true;
				}
			}
			else
			{
				if (!checkTemp)
					return false;
			}
		}
		if (howManyProductsCondition != RangeCondition.Any)
		{
			if (createQuests)
				FinishQuests();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Id of quest text
	/// </summary>
	private string ThermalID()
	{
		// Goodness types without a case fall back to the warm-up text.
		switch (goodnessType)
		{
			case GoodnesType.ThermalBaking:
				return "quest_bake";
			case GoodnesType.ThermalBoiling:
				return "quest_boil";
			case GoodnesType.ThermalDeepFrying:
				return "quest_deep_fry";
			case GoodnesType.ThermalFrying:
				return "quest_fry";
			case GoodnesType.ThermalGrilled:
				return "quest_grill";
			case GoodnesType.ThermalMicrowave:
				return "quest_microwave";
			default:
				return "quest_warm_up";
		}
	}
}
/// <summary>
/// Condition for checkning thermal goodness in container
/// </summary>
public class CSTFCProductPartsWithThermalGoodnessInContainer : CSTFCProductPartsInContainerBase
{
	/// <summary>
	/// Type of goodness to check
	/// </summary>
	public GoodnesType goodnessType;
	/// <summary>
	/// Requested thermal goodness
	/// </summary>
	public float thermalGoodness;
	/// <summary>
	/// This condition will return true for one and false for all by default.
	/// </summary>
	public RangeCondition howManyProductsCondition;
	/// <summary>
	/// Temperature condition
	/// </summary>
	public InequalityCondition temperatureCondition = InequalityCondition.GreaterThan;

	/// <summary>
	/// Checks thermal goodness of container
	/// </summary>
	/// <param name="container">Container to check</param>
	/// <returns></returns>
	public override bool Check(Container container)
	{
		// An empty acceptedProducts means every part is checked.
		List<ProductPart> parts = (acceptedProducts.Length > 0) ? container.Parts.Where(x => acceptedProducts.Contains(x.ID)).ToList() : container.Parts.ToList();
		if (parts.Count == 0) return false;

		foreach (ProductPart part in parts)
		{
			float temp = part.stats.thermalGoodness.GetAverageValue(goodnessType);
			bool checkTemp = (temperatureCondition == InequalityCondition.GreaterThan) ? temp > thermalGoodness : temp < thermalGoodness;
			if (howManyProductsCondition == RangeCondition.Any)
			{
				if (checkTemp)
				{
					return true;
				}
			}
			else
			{
				if (!checkTemp)
					return false;
			}
		}
		if (howManyProductsCondition == RangeCondition.Any)
			return false;
		return true;
	}
}
/// <summary>
/// Check if recipe has ended
/// </summary>
public class CSTFCRecipeEnded : MonoBehaviour, ICookSchoolTaskFinishCondition
{
	/// <summary>
	/// Id of recipe
	/// </summary>
	public int recipeId;

	/// <summary>
	/// Auto checking
	/// </summary>
	/// <returns></returns>
	public bool Check()
	{
	    // Also true when the recipe was never started.
	    return !RecipesManager.Me.currentRecipes.Any(x => x.ID == recipeId);
	}
}
/// <summary>
/// Checks if there are any or last recipes with min stars
/// </summary>
public class CSTFCRecipeFinishedWithMinStars : CSQuestCondition
{
	/// <summary>
	/// Id of recipe to check
	/// </summary>
    public int recipeId;
	/// <summary>
	/// Minimum stars to gain
	/// </summary>
    public int minimumStars;

	/// <summary>
	/// Should we check any recipe if it's ok or last?
	/// </summary>
    public RangeType recipeToCheck;

    /// <summary>
    /// Type of range
    /// </summary>
	public enum RangeType
	{
        Any,
        Last
	}

	/// <summary>
	/// Adds quest
	/// </summary>
	public override void Apply()
	{
		base.Apply();
		createdQuests.Add(QuestsPanel.Me.ReportStandardQuest(TargetStep, new string[] {"quest_serve"}, new string[0] ));
	}

	/// <summary>
	/// Checks state, part of interface
	/// </summary>
	/// <returns></returns>
	public override bool Check()
	{
		List<RecipeHistory> history = PlayerStats.Me.recipesHistory;
		if (recipeToCheck == RangeType.Any)
		{
            // Example: with minimumStars 3, an earlier 4-star serve of the recipe passes even if
            // later serves scored lower.
            if (history.Any(x => x.ID == recipeId && x.stars >= minimumStars))
            {
                FinishQuests();
                return true;
            }
		}
		else
		{
			RecipeHistory last = history.LastOrDefault();
			// An empty history never passes.
			if (last == null) return false;
            if (last.ID == recipeId && last.stars >= minimumStars)
            {
                FinishQuests();
                return true;
            }
		}
		return false;
	}
}
/// <summary>
/// Checks shop sorting order
/// </summary>
public class CSTFCShopSortingOrder : MonoBehaviour, ICookSchoolTaskFinishCondition
{
	/// <summary>
	/// Target sorting order
	/// </summary>
	public GUIBoxOfStuff.SortMode sortMode;

	/// <summary>
	/// True if current sorting is equal to target
	/// </summary>
	/// <returns></returns>
	public bool Check()
	{
		return GUIBoxOfStuff.currentSortMode == sortMode;
	}
}
/// <summary>
/// Checks if any, first, second or third stand is active
/// </summary>
public class CSTFCStandActive : MonoBehaviour, ICookSchoolTaskFinishCondition
{
	/// <summary>
	/// Type of stand, every values represent index of it
	/// </summary>
	public enum StandType
	{
		HotPlateHeater, FrierHeater, BakingOvens
	}

	/// <summary>
	/// Is active or not
	/// </summary>
	public bool active;
	/// <summary>
	/// Type of stand
	/// </summary>
	public CSTFCStandActive.StandType stand;
	/// <summary>
	/// Heaters (if heater check)
	/// </summary>
	private List<IHeater> heaters;
	/// <summary>
	/// Switch (if stand check)
	/// </summary>
	private Switch swi;
	/// <summary>
	/// Init
	/// </summary>
	private void Start()
	{
		switch (stand)
		{
			case StandType.HotPlateHeater:
				heaters = FindObjectsOfType<HotPlateHeater>().Select(x => (IHeater)x).ToList();
				break;
			case StandType.FrierHeater:
				heaters = FindObjectsOfType<FrierHeater>().Select(x => (IHeater)x).ToList();
				break;
			case StandType.BakingOvens:
                // The oven switch is found by a fixed tutorial id; if none matches, swi is null
                // and Check throws.
                swi = FindObjectsOfType<Switch>().FirstOrDefault(x => x.UniqueTutorialId == 629613);
				break;
		}
	}

	/// <summary>
	/// Checks current state, base for completing the task
	/// </summary>
	/// <returns></returns>
	public bool Check()
	{
		switch (stand)
		{
			case StandType.HotPlateHeater:
			case StandType.FrierHeater:
				foreach (IHeater h in heaters)
				{
					// One heater in the wanted state is enough, so with active false it passes if
					// any heater is off.
					if ((h.Heat > 0 && active) || (h.Heat <= 0 && !active)) return true;
				}
				break;
			case StandType.BakingOvens:
				// The active flag is ignored here: any mode other than 0 passes.
				return swi.Mode != 0;
		}
		return false;
	}
}
/// <summary>
/// Returns true all the time after delay from first check call - do not use for critical checks that will complete quests
/// </summary>
public class CSTFCTime : MonoBehaviour, ICookSchoolTaskFinishCondition
{
	/// <summary>
	/// Started checking
	/// </summary>
	private bool started;
    /// <summary>
    /// Time to make a true effect
    /// </summary>
    public float timeToTrue = 60;
    /// <summary>
    /// Time when script enabled
    /// </summary>
    private float enabledTime = float.MaxValue;

    /// <summary>
    /// Called on game object enable
    /// </summary>
    private void OnEnable()
    {
        enabledTime = Time.unscaledTime;
    }

    /// <summary>
    /// Called during update events
    /// </summary>
    /// <returns></returns>
	public bool Check()
	{
	    // The first call restarts the timer, so the delay counts from the first check, not from
	    // enabling.
	    if (!started)
        {
            started = true;
            enabledTime = Time.unscaledTime;
            return false;
        }
        else
        {
            return Time.unscaledTime >= enabledTime + timeToTrue;
        }
	}

}
/// <summary>
/// Blocks selected notebook button decorations
/// </summary>
public class CSTSBlockNotebookDecorations : MonoBehaviour, ICookSchoolTaskSetupElement
{
    /// <summary>
    /// Decorations that will be excluded from blocking
    /// </summary>
	public List<int> exceptIds;
	/// <summary>
	/// Blocking toggle kept for the inspector
	/// </summary>
	public bool on;

	/// <summary>
	/// Applies blocking
	/// </summary>
	public void Apply()
	{
		foreach (ScreenGUIButtonOfDecorationChoice decorationButton in FindObjectsOfType<ScreenGUIButtonOfDecorationChoice>())
		{
			// Inverted toggle: only listed decorations stay interactable, and the on field is not
			// read.
			decorationButton.SetInteractable(exceptIds.Contains(decorationButton.Decoration.ID));
		}
	}
}
/// <summary>
/// Blocks selected recipe buttons in notebook
/// </summary>
public class CSTSBlockNotebookRecipes : MonoBehaviour, ICookSchoolTaskSetupElement
{
	/// <summary>
	/// Button ids that will be excluded
	/// </summary>
	public List<int> exceptRecipes;
	/// <summary>
	/// True = clickable, false = not
	/// </summary>
	public bool clickable;
	/// <summary>
	/// True = buyable, false = not
	/// </summary>
	public bool buyable;

	/// <summary>
	/// Applies blocking
	/// </summary>
	public void Apply()
	{
		// Which buttons each call changes, the listed ones or the rest, is decided inside
		// SetButtonsClickable and SetButtonsBuyable.
		ScreenGUIRecipes.Me.List.SetButtonsClickable(exceptRecipes, clickable);
		ScreenGUIRecipes.Me.List.SetButtonsBuyable(exceptRecipes, buyable);
	}
}
/// <summary>
/// Blocks selected stands from repairing
/// </summary>
public class CSTSBlockRepairing : MonoBehaviour, ICookSchoolTaskSetupElement
{
	/// <summary>
	/// Ids of stands to block
	/// </summary>
	public List<int> workstandsToBlock;

	/// <summary>
	/// Changes repair mode list
	/// </summary>
	public void Apply()
	{
		// Replaces the static list rather than adding to it, so the last setup to run decides
		// which stands are blocked.
		RepairMode.cannotRepairWithID = workstandsToBlock;
	}
}
