/*
 * Keeps the registry of product groups and fluid data, tracks which product ids are unlocked, and
 * spawns products. Init fills the id-to-group dictionary from the serialized products array and
 * the fluid table from FluidData assets under Resources/FluidsData. ReInit collects Product
 * objects, active or not, into productsInScene. Unlocking adds ids to listOfAvailableProductsIDs
 * and reactivates matching scene products, while ResetProducts rebuilds that list and deactivates
 * the rest. Creation loads a template from the asset bundle, instantiates it and, when asked,
 * charges its price.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class ProductsManager : Singleton<ProductsManager>
{
    /// <summary>
    /// Dictionary of starting values of ProductTemplates
    /// </summary>
    public ProductGroup[] products;

    /// <summary>
        /// Dictionary of starting values of ProductTemplates
        /// </summary>
    private Dictionary<int, ProductGroup> productsDict;

    /// <summary>
    /// Dictionary of fluid data by fluid type
    /// </summary>
    private Dictionary<FluidType, FluidData> fluidDatas;

    /// <summary>
    /// Groups whose ids ResetProducts unlocks on top of the ones needed by known recipes.
    /// </summary>
    [SerializeField] private List<ProductGroup> additionalStartingProducts;
    /// <summary>
    /// Unlocked ids. ResetProducts replaces this list, and UnlockProduct appends to it without
    /// duplicates.
    /// </summary>
    [HideInInspector] public List<int> listOfAvailableProductsIDs;
    /// <summary>
    /// Filled by FindProductsInScene. It includes inactive objects, which is how locked products
    /// can later be switched back on.
    /// </summary>
    [SerializeField] private List<Product> productsInScene;
	public bool PreserveThermalAreas;

	protected override void Init()
	{
		productsDict = new Dictionary<int, ProductGroup>();
        fluidDatas = new Dictionary<FluidType, FluidData>();
        var fluidDataAssets = Resources.LoadAll<FluidData>("FluidsData");

        foreach (var fluidData in fluidDataAssets)
        {
            // Two assets with the same FluidType make Add throw ArgumentException, and nothing
            // here catches it.
            fluidDatas.Add(fluidData.FluidType, fluidData);
        }

        foreach (var productGroup in products)
        {
            if (productGroup != null)
            {
                try
                {
                    // Null entries are skipped. A repeated id keeps the first group and only logs
                    // an error, and the dictionary stores what GetInstance returns rather than the
                    // array element.
                    productsDict.Add(productGroup.id, ScriptableObjectExtended<ProductGroup>.GetInstance(productGroup));
                }
                catch (System.ArgumentException e)
                {
                    Debug.LogError("DUPLICATE KEY: " + productGroup.id + "\n" + e.Message);
                }
            }
        }
	}

	protected override void ReInit()
	{
		FindProductsInScene();
	}

	#region GetProduct

	public FluidData GetFluidData(FluidType type)
    {
        return fluidDatas.ContainsKey(type) ? fluidDatas[type] : null;
    }
    public FluidData GetFluidData(int id)
    {
        // Scans the values twice. Null comes back when no Id matches, and Single throws if two
        // fluid assets share the Id.
        return fluidDatas.Values.Any(value => value.Id == id) ? fluidDatas.Values.Single(value => value.Id == id) : null;
    }

	public ProductGroup GetProductGroup(int id)
	{
		
		if (productsDict.TryGetValue(id, out ProductGroup newProductGroup))
		{
			
			return newProductGroup;
		}

		// An unknown id logs a warning and yields null, which GetProductStatsTemplate passes on to
		// its caller.
		Debug.LogWarning("Nie ma produktu o id: " + id);
		return null;
	}

	public ProductStats GetProductStatsTemplate(int id)
	{
		ProductGroup productGroup = GetProductGroup(id);
		if (productGroup != null)
		{
			return productGroup.stats;
		}

		return null;
	}


	#endregion

	#region UnlockProduct

	public bool IsProductUnlocked(int id)
	{
		// Every id counts as unlocked while CookSchoolManager.Active is true.
		return listOfAvailableProductsIDs.Contains(id) || CookSchoolManager.Active;
	}

	public void UnlockProduct(int id, bool notify = false)
    {
        // Before scene products are collected this does nothing, so the id is not even recorded as
        // unlocked.
        if (productsInScene != null && productsInScene.Count>0)
        {
            if(!listOfAvailableProductsIDs.Contains(id))
            {
                listOfAvailableProductsIDs.Add(id);
                // The notification is skipped in sandbox, the first-play tutorial and cook school.
                if(notify && !SandboxManager.Me.IsSandBox && !FirstPlayTutorial.Active && !CookSchoolManager.Active)
	                EventsManager.Me.CreateIntercomCustomEvent("EVENT_INGREDIENT_UNLOCKED", Intercom.Speaker.Cook, Intercom.Attitude.Positive, new[] { Localization.Get(GetProductGroup(id)) });
                
                // ToArray snapshots the matches before activation, and only inactive products of
                // this group are switched on.
                foreach (var product in productsInScene.Where(p =>
	                p != null && p.group != null && p.group.id == id && !p.gameObject.activeSelf).ToArray())
                {
                    product.gameObject.SetActive(true);
                }
            }
        }
	}

	public Product GetProductTemplate(int id)
    {
        // The asset name is the id as decimal text, and a missing asset gives a null template.
        GameObject prod = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.PRODUCTS, id.ToString());
        if (prod != null)
        {
            return prod.GetComponent<Product>();
        }
        else
        {
            return null;
        }
    }
    #endregion

	#region CreateProduct

	public Product CreateProduct(int id, SpawnPoint spawnPoint, bool pay)
    {
	    return CreateProduct(id, spawnPoint, spawnPoint.transform.position, pay);
    }
    public Product CreateProduct(int id, SpawnPoint spawnPoint, Vector3 position, bool pay = false)
	{
		Product template = GetProductTemplate(id);
		if (template != null)
		    return CreateProduct(template, id, spawnPoint, position, Quaternion.identity, pay);

		return null;
	}
    public Product CreateProduct(int id, Vector3 position, Quaternion rotation, bool pay)
    {
        Product template = GetProductTemplate(id);
        if (template != null)
            return CreateProduct(template, id, null, position, rotation, pay);

        return null;
    }

    private Product CreateProduct(Product template, int id, SpawnPoint spawnPoint, Vector3 position, Quaternion rotation, bool pay)
    {
        // Without the BuyProducts ability nothing is instantiated and null is returned, even when
        // pay is false.
        if (!Player.Me.HasAbilityForSchool(PlayerActionAbility.BuyProducts))
            return null;
        
        Product product = template.GetInstance();
        product.group = GetProductGroup(id);
        product.transform.position = position;
        product.transform.rotation = rotation;
		// The instance is made before the cash check (the price is read from it); when the player
		// cannot afford it, it goes away again and null is returned.
		if (!pay || (pay && (PlayerStats.Me.Cash >= PresentationUtils.GetPrice(product))))
		{
		    if (spawnPoint != null)
		    {
		        if (product is IMovable movable)
		        {
		            // For movable products the rotation argument is replaced by the one computed
		            // for this spawn point.
		            product.transform.rotation = movable.GetMoveEndRotation(spawnPoint); 
		        }

		        product.OnCreate(spawnPoint);
            }

		    if (pay)
		    {
	        // The price is read from the instance again after OnCreate has run.
	        PlayerStats.Me.ChangeCash(-PresentationUtils.GetPrice(product), PlayerStats.CashType.PRODUCTS);
		    }
		    return product;
		}
		Destroy(product.gameObject);
		return null;
    }
    #endregion

    #region Dictionaries
    // Dictionaries
    public Dictionary<int, ProductGroup>.Enumerator GetProductsEnumerator()
	{
		return productsDict.GetEnumerator();
    }

	//Returns all active and nonactive components
	private List<Product> GetAllProductsInScene()
    {
	    List<Product> listOfResults = new List<Product>();
		// FindObjectsOfTypeAll also returns inactive objects. Entries whose hideFlags equal
		// exactly NotEditable or HideAndDontSave are dropped.
		Object[] objectsInScene = Resources.FindObjectsOfTypeAll(typeof(Product)) as Product[];
		foreach(Product obj in objectsInScene)
        {
            if(obj.hideFlags == HideFlags.NotEditable || obj.hideFlags == HideFlags.HideAndDontSave)
                continue;
            listOfResults.Add(obj);
        }
        return listOfResults;
    }

    public void FindProductsInScene()
    {
        productsInScene = GetAllProductsInScene();
    }

    public void ResetProducts()
    {
        // If FindProductsInScene has never run, the unlocked list is left untouched.
        if (productsInScene == null)
            return;

        // Clearing first means only ids from known recipes and additionalStartingProducts survive
        // a reset. If productsInScene is empty, UnlockProduct records nothing and the list stays
        // empty.
        listOfAvailableProductsIDs = new List<int>();
        //Unlock products by recepies in RecipesManager singleton
        foreach(Recipe recipe in RecipesManager.me.knownRecipes)
            UnlockProducts(recipe.GetRecipeNeededProducts());
        //Unlock additional productcs
        foreach (var additionalStartingProduct in additionalStartingProducts)
            UnlockProduct(additionalStartingProduct.id);
            
        //Disable not available products
        foreach(Product prod in productsInScene)
        {
            // Deactivates scene products whose group id is missing from the rebuilt list, while
            // unlocked ones keep their current state.
            if (prod != null && prod.group != null && !listOfAvailableProductsIDs.Contains(prod.group.id))
                prod.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Call this function when level starts
    /// </summary>
    /// <param name="listOfAvailableProducts"></param>
    /// <param name="shouldNotify"></param>
    public void UnlockProducts(List<int> listOfAvailableProducts, bool shouldNotify = false)
    {
		foreach (int id in listOfAvailableProducts)
        {
            UnlockProduct(id, shouldNotify);
        }
    }
    
    public void UnlockAllProducts()
    {
        // Unlocks every registered id, with no notifications.
        UnlockProducts(productsDict.Keys.ToList());
    }

    #endregion

	#region Templates
	/// <summary>
	/// exisiting templates
	/// </summary>
	public ProductGroup[] GetProductGroupsTemplates()
	{
		// Returns the serialized array itself, not a copy, while the list variant below builds a
		// new list.
		return products;
	}

    public List<ProductGroup> GetProductGroupsTemplatesList()
    {
        return products.ToList();
    }
}
#endregion

// ReSharper restore CheckNamespace
