/*
 * A clickable product that players buy by clicking. The click picks a spawn point from the
 * player's active tool, container or own hand, then test-instantiates a part to check that it
 * fits. If it fits, it asks ProductsManager to create a product there, raises OnBuy and plays a
 * sound. A created product's OnCreate may first wrap the spawn point in a new container. It then
 * runs a coroutine that instantiates partToSpawnCount parts from the PARTS asset named by the
 * group id, gives each one cloned group stats, moves it into place and destroys the product
 * object. The cached part prefab and the shared group connect all these steps, so group must be
 * set before ID, Cost or any loading is used.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanleTix;
using UnityEngine;

public class Product : Clickable, IInstantiable<Product>, SoundGenerator
{
    /// <summary>
    /// Raised by OnLeftClick with the newly created product, only after the destination check
    /// passes.
    /// </summary>
    public static event System.Action<Clickable> OnBuy;
    [HideInInspector]
    public  ProductGroup group {
        get; set;
    }

    /// <summary>
    /// Selects the clip PlaySound plays; only DishDecoration produces a sound.
    /// </summary>
    public SoundTypeOnSpawn currentSound;  
    [Header("Product")]
    public ProductState state;

    /// <summary>
    /// Vertical size of meshToSpawn's bounds, computed in Awake, or -1 when no mesh is set;
    /// OnLeftClick compares it with a fork's maxSpawnYBounds.
    /// </summary>
    public float ProductHeight
    {
        get
        {
            return produtHeight;
        }
    }

    /// <summary>
    /// Defaults to true on scene objects; copies made by GetInstance have it cleared.
    /// </summary>
    public bool Template
    {
        get
        {
            return template;
        }

        set
        {
            template = value;
        }
    }

    protected List<Rigidbody> Bones;
    [SerializeField]
    Mesh meshToSpawn;
    [SerializeField]
    [Tooltip("Leave null if u want to spawn object at object pivot position. Set transform if u want to spawn product in custom position")]
    Transform CustomSpawnPoint;

    

    /// <summary>
    /// Part prefab loaded lazily by LoadAsset and reused for every later spawn from this object.
    /// </summary>
    GameObject pTemplate;

    /// <summary>
    /// Id of container. Set value to -1 to ignore container and spawn item on default spawn point 
    /// </summary>
    public int containerId = -1;

    /// <summary>
    /// How many pieces will be created when product spawns from table
    /// </summary>
    public int partToSpawnCount = 1;

    protected bool template = true;

    float produtHeight = 1f;

    /// <summary>
    /// ID and Cost read through group, so they throw NullReferenceException while group is unset.
    /// </summary>
    public int ID
    {
        get
        {
            return group.id;
        }
    }

    public float Cost
    {
        get
        {
            return group.cost;
        }
    }

    /// <summary>
    /// Clones the whole game object and gives the clone the same group reference, not a copy.
    /// </summary>
    public virtual Product GetInstance()
    {
        var go = Instantiate(gameObject);
        var pp = go.GetComponent<Product>();
        pp.template = false;
        pp.group = group;
        return pp;
    }



    /// <summary>
    /// Mass is quantity divided by 1000, e.g. quantity 250 gives 0.25; it returns -1 when no group
    /// is assigned.
    /// </summary>
    public virtual float GetMass()
    {
        LoadAsset();
        if (group == null)
        {
            return -1f;
        }
        else
        {
            return group.stats.quantity / 1000f;
        }
    }

    /// <summary>
    /// A null spawn point does nothing. A containerId other than -1 makes StandsManager create a
    /// container at the point, unless the point already belongs to a Container. Spawning is then
    /// redirected to that container, or stays at the original point if creation returns null.
    /// </summary>
    public virtual void OnCreate(SpawnPoint where)
    {
        var spawn = where;

        if (spawn != null)
        {
            if (containerId != -1 && spawn.Owner.IsNot<Container>())
            {
                var container = LanleTix.Singleton<StandsManager>.Me.CreateContainer(containerId, where, false);
                if (container != null)
                {
                    spawn = container.MainSpawnPoint;
                }
            }

            StartCoroutine(CreateCoroutine(spawn));
        }
    }

    /// <summary>
    /// Any exception, including the one from a null group, is logged and turned into false;
    /// pTemplate then stays null, which is what callers actually test.
    /// </summary>
    bool LoadAsset()
    {
        try
        {
            if(pTemplate == null)
            {
                pTemplate = LanleTix.Singleton<AssetBundleManager>.Me.LoadAsset<GameObject>(AssetBundleType.PARTS, this.group.id.ToString());
            }
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.Message);
            return false;
        }
    }

    /// <summary>
    /// Returns a part only when partToSpawnCount is 1 and the prefab loaded; otherwise it returns
    /// null. The caller owns the returned object and must destroy it.
    /// </summary>
    public ProductPart InstantiateTemplate()
    {
        LoadAsset();

        if (pTemplate != null && partToSpawnCount == 1)
        {
            var pp = Instantiate(pTemplate).GetComponent<ProductPart>();
            pp.stats = group.stats.CloneToPartStats(this, group.stats.quantity);
            return pp;
        }
        return null;
    }

    /// <summary>
    /// Each part is placed at this product's position, rotated to the player's look direction and
    /// scaled to the prefab's world scale before being moved to its destination.
    /// </summary>
    protected IEnumerator CreateCoroutine(SpawnPoint where)
    {
        LoadAsset();

        if (pTemplate != null)
        {
            // Parts are handled one at a time: the loop waits for each move to finish before
            // creating the next.
            for (int i = 0; i < this.partToSpawnCount; i++)
            {
                // instantiate product's engine part
                var newPP = Instantiate(pTemplate).GetComponent<ProductPart>();

                //позиция, вращение и scale
                MovableBackup.AddBackup(newPP.gameObject, false);
                newPP.transform.position = transform.position;
                newPP.transform.rotation = Player.Me.LookRotation;
                newPP.transform.localScale = pTemplate.transform.lossyScale;

                // Activation happens only for unlocked products; otherwise the part keeps the
                // prefab's active state.
                if(LanleTix.Singleton<ProductsManager>.Me.IsProductUnlocked(this.group.id))
                {
                    newPP.gameObject.SetActive(true);
                }

                //присваиваем данные группы продуктов конкретному инстансу
                newPP.stats = group.stats.CloneToPartStats(this, group.stats.quantity);

                //Двигаем в правильную точку
                if (SpawnPoint.CheckDestination(newPP, where))
                {
                    // Picking stays locked for the whole move and is unlocked by the callback that
                    // runs when WaitForMoveEnd completes.
                    LanleTix.Singleton<ActionsManager>.Me.PickIsLocked = true;
                    LanleTix.Singleton<ActionsManager>.Me.Move(newPP, where);
                    yield return StartCoroutine(LanleTix.Singleton<ActionsManager>.Me.WaitForMoveEnd(newPP, () => { LanleTix.Singleton<ActionsManager>.Me.PickIsLocked = false; }));
                }
                else
                {
                    // Destroys each object listed in NullParentWhenInHand when the part cannot
                    // reach the destination.
                    for (int j = newPP.NullParentWhenInHand.Count - 1; j >= 0; j--)
                    {
                        Destroy(newPP.NullParentWhenInHand[j].gameObject);
                    }
                }
            }
        }

        // The product object removes itself once spawning ends, including when the prefab failed
        // to load.
        Destroy(gameObject);
        yield break;
    }

    public override void Awake()
    {
        base.Awake();

        if (this.meshToSpawn != null)
        {
            this.produtHeight = this.meshToSpawn.bounds.size.y;
        }
        else
        {
            this.produtHeight = -1f;
        }
    }

    /// <summary>
    /// Clicks are ignored while ActionsManager reports movement. With an active movable, a tool
    /// supplies the spawn point only if it can take the item: a fork must be empty and taller than
    /// the product, a spatula must hold no products, and any other tool is always accepted.
    /// </summary>
    public override void OnLeftClick()
    {
        if (!LanleTix.Singleton<ActionsManager>.Me.SomethingIsMoving)
        {
            SpawnPoint spawnPoint = null;

            if (Player.Me.ActiveMovable != null)
            {
                if (Player.Me.ActiveTool != null)
                {
                    if (Player.Me.ActiveTool is Fork)
                    {
                        var fork = Player.Me.ActiveTool as Fork;

                        if (fork != null && !fork.HoldsItem() && produtHeight < fork.maxSpawnYBounds)
                        {
                            spawnPoint = Player.Me.ActiveTool.MainSpawnPoint;
                        }
                    }
                    else if (Player.Me.ActiveTool is SpatulaController)
                    {
                        var spatula = Player.Me.ActiveTool as SpatulaController;

                        if (spatula != null && !spatula.IsToolWithProducts())
                        {
                            spawnPoint = Player.Me.ActiveTool.MainSpawnPoint;
                        }
                    }
                    else
                    {
                        spawnPoint = Player.Me.ActiveTool.MainSpawnPoint;
                    }
                }

                // Checked after the tool, so an active container overrides the tool's spawn point.
                if (Player.Me.ActiveContainer != null)
                {
                    spawnPoint = Player.Me.ActiveContainer.MainSpawnPoint;
                }
            }
            else
            {
                spawnPoint = Player.Me.MainSpawnPoint;
            }

            if (spawnPoint != null)
            {
                // This part is only a probe for CheckDestination and is destroyed afterwards
                // whatever the result; with partToSpawnCount other than 1 it is null and nothing
                // is bought.
                var pp = this.InstantiateTemplate();
                if (pp != null)
                {
                    if (SpawnPoint.CheckDestination(pp, spawnPoint))
                    {
                        Product newProduct;

                        // The new product starts at this object's position unless CustomSpawnPoint
                        // gives another one.
                        if (CustomSpawnPoint == null)
                        {
                            newProduct = LanleTix.Singleton<ProductsManager>.Me.CreateProduct(ID, spawnPoint, this.transform.position, true);
                        }
                        else
                        {
                            newProduct = LanleTix.Singleton<ProductsManager>.Me.CreateProduct(ID, spawnPoint, CustomSpawnPoint.position, true);
                        }

                        if (OnBuy != null)
                        {
                            OnBuy(newProduct);
                        }

                        PlaySound();
                    }

                    for (int i = pp.NullParentWhenInHand.Count - 1; i >= 0; i--)
                    {
                        Destroy(pp.NullParentWhenInHand[i].gameObject);
                    }
                    Destroy(pp.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Uses the localized name when a group is set.
    /// </summary>
    public override string ToString()
    {
        if (group != null)
        {
            return Localization.Get(this);
        }

        return base.ToString();
    }



    /// <summary>
    /// The display coroutine runs on CoroutineManager; leaving hover only clears the flag it reads.
    /// </summary>
    public override void OnHover(bool over, bool beforeClick, bool LookForRange = true)
    {
        base.OnHover(over, beforeClick);
        if (over) {
            shouldDisplayOnHover = true;
            LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(DisplayOnHover());
        }
        else
            shouldDisplayOnHover = false;
    }

    protected override void sendInfoToHoverWindow()
    {
        base.sendInfoToHoverWindow();

        GUIKitchen.Me.hoverWindow.Show(this);
    }

    /// <summary>
    /// Plays a sound only for DishDecoration; None and other values play nothing.
    /// </summary>
    public void PlaySound()
    {
        switch (currentSound)
        {
            case SoundTypeOnSpawn.DishDecoration:
                DarkTonic.MasterAudio.MasterAudio.PlaySound("LeafPick");
                break;
        }
    }

    public enum SoundTypeOnSpawn
    {
        None,
        DishDecoration
    }
}
