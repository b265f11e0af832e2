/*
 * Shows a hover window that lists what a container holds, or shows a stack's price and icon.
 * Show(Container) collects the container's product parts and virtual stats through
 * GetIngredientsAndCounts into a dictionary keyed by product ID, then fills pooled row elements
 * from it. In stacking mode each product gets one row with its summed mass; otherwise each part
 * gets its own row, and the mixture ID always gets a single row. Update toggles stacking from
 * D-pad down or the Q key. While a container is hovered, Update calls Refresh about every half
 * second, and Refresh rebuilds through Show only when the rows in use no longer match the product
 * IDs. LateUpdate then clamps the panel height and keeps the window on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GUIHoverContainer : MonoBehaviour
{
    /// <summary>
    /// Carries a product ID and quantity copied from one virtual stats entry;
    /// GetIngredientsAndCounts adds the quantity to the first mass entry of that product.
    /// </summary>
    public class ProductQuantityPair
    {
        public int productID;

        public float quantity;

        public ProductQuantityPair(int productId, float quantity)
        {
            productID = productId;
            this.quantity = quantity;
        }
    }

    /// <summary>
    /// In stacking mode part stays null and mass accumulates the product's total; in unstacked mode
    /// each pair holds one part and that part's own mass.
    /// </summary>
    public class ProductPartMassPair
    {
        public ProductPart part;

        public float mass;
    }

    public Container HoveredContainer { get; private set; }

    public Stack HoveredStack { get; private set; }

    /// <summary>
    /// Assigning a different value rebuilds an open container window at once through Show, so the
    /// new layout appears without waiting for Refresh; assigning the same value does nothing.
    /// </summary>
    public bool Stacking
    {
        get
        {
            return _stacking;
        }
        private set
        {
            if (_stacking != value)
            {
                _stacking = value;
                if (HoveredContainer != null)
                {
                    Show((Container)HoveredContainer);
                }
            }
        }
    }

    /// <summary>
    /// Counts every pooled element, including those flagged free, so it can be larger than the
    /// number of rows the last Show filled.
    /// </summary>
    public int RowCount
    {
        get
        {
            return spawnedElements.Count;
        }
    }

    /// <summary>
    /// Parts plus virtual entries seen by the last Show, counting parts skipped for lacking a
    /// physics controller; the expand and condense arrows need this to be above one.
    /// </summary>
    public int LastDisplayedProductsCountUnstacked { get; private set; }

    public bool IsShown
    {
        get
        {
            return base.gameObject.activeSelf;
        }
    }

    public GUIHoverWindowElement containerProductTemplate;

    public GameObject containerContent;

    public RectTransform containerProductsTransform;

    public LayoutElement contentLayout;

    [SerializeField]
    private GUITutorialLabel tutorialLabel;

    [SerializeField]
    private Text containerName;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private CanvasGroup scrollCanvas;

    [SerializeField]
    private ContentSizeFitter contentFitter;

    [SerializeField]
    private GUIPriceLabel price;

    [SerializeField]
    private Image containerIcon;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Transform top;

    [SerializeField]
    private Transform bottom;

    public GameObject expandArrow;

    public GameObject condenseArrow;

    /// <summary>
    /// Row pool parented under containerProductsTransform; rows are only flagged free and reused
    /// here, never destroyed.
    /// </summary>
    private List<GUIHoverWindowElement> spawnedElements = new List<GUIHoverWindowElement>();

    /// <summary>
    /// Countdown in seconds until Update next calls Refresh; reset to 0.5 after each call.
    /// </summary>
    private float timeSinceLastRefresh = 0.5f;

    public float yMargin = 10f;

    public float maxContentHeight = 840f;

    private bool _stacking = true;


    /// <summary>
    /// Last D-pad Y reading, so a toggle fires only when the pad moves from exactly 0 to negative
    /// and holding it down toggles once.
    /// </summary>
    private float _prevDPadValue = 0f;

    /// <summary>
    /// Runs after every Update, so a rebuild made in Update this frame is sized and positioned
    /// before rendering.
    /// </summary>
    private void LateUpdate()
    {
        ContentPanelSizeUpdate();
    }

    /// <summary>
    /// Flags every pooled row free so the following SpawnRow calls reuse them from the start of the
    /// list.
    /// </summary>
    private void ClearRows()
    {
        foreach (GUIHoverWindowElement spawnedElement in spawnedElements)
        {
            spawnedElement.IsFree = true;
        }
    }

    /// <summary>
    /// Returns the first free row in pool order, or null when every row is in use.
    /// </summary>
    private GUIHoverWindowElement GetFirstFreeElement()
    {
        foreach (GUIHoverWindowElement spawnedElement in spawnedElements)
        {
            if (spawnedElement.IsFree)
            {
                return spawnedElement;
            }
        }
        return null;
    }

    /// <summary>
    /// Reuses a free row or instantiates the template, parenting it with worldPositionStays false
    /// so it keeps its local layout transform, then sets count and parts and fills it with the
    /// group.
    /// </summary>
    private GUIHoverWindowElement SpawnRow(ProductGroup productGroup, float quantity, List<ProductPart> parts)
    {
        GUIHoverWindowElement gUIHoverWindowElement = GetFirstFreeElement();
        // Comparing as UnityEngine.Object also treats a destroyed element as null, which leads to
        // a new instance.
        if ((UnityEngine.Object)gUIHoverWindowElement == (UnityEngine.Object)null)
        {
            gUIHoverWindowElement = GameObject.Instantiate<GUIHoverWindowElement>(containerProductTemplate);
            spawnedElements.Add(gUIHoverWindowElement);
            gUIHoverWindowElement.transform.SetParent(containerProductsTransform, false);
        }
        gUIHoverWindowElement.Count = quantity;
        gUIHoverWindowElement.ProductParts = parts;
        gUIHoverWindowElement.Fill(productGroup);
        return gUIHoverWindowElement;
    }

    public void Show(Container container)
    {
        base.gameObject.SetActive(true);
        HoveredContainer = container;
        HoveredStack = null;
        price.gameObject.SetActive(false);
        containerName.text = Localization.Get("container_" + container.id);
        Sprite active = null;
        Sprite inactive = null;
        PresentationUtils.GetIcon(container, out active, out inactive);
        containerIcon.sprite = active;
        containerIcon.enabled = containerIcon.sprite != null;
        tutorialLabel.Hide();
        List<ProductPart> productParts = null;
        List<ProductQuantityPair> virtuals = null;
        // productParts and virtuals come back as out parameters and are reused below, for the
        // unstacked count and for picking each product's parts in stacking mode.
        Dictionary<int, List<ProductPartMassPair>> ingredientsAndCounts = GetIngredientsAndCounts(container, out productParts, out virtuals);
        // For example three parts and one virtual entry give 4, even when the dictionary holds
        // only two product IDs.
        LastDisplayedProductsCountUnstacked = productParts.Count + virtuals.Count;
        containerContent.SetActive(value: true);
        // Rows are freed before refilling so rows shown for earlier content are reused and not
        // duplicated.
        ClearRows();
        int mixtureID = Constants.Me.fluidInfos.MixtureID;
        using (Dictionary<int, List<ProductPartMassPair>>.KeyCollection.Enumerator enumerator = ingredientsAndCounts.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                int productID = enumerator.Current;
                ProductGroup productGroup;
                // For the mixture key with a non-negative fluid state, the row's product group
                // comes from that fluid state and not from the mixture ID.
                if (productID == Constants.Me.fluidInfos.MixtureID && container.GetContainerFluidState() >= 0)
                {
                    productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(container.GetContainerFluidState());
                }
                else
                {
                    productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(productID);
                }
                // The mixture always gets one row in either mode; Mixture is the container's
                // virtual stats entry with that ID, or null when none matches.
                if (productID == mixtureID)
                {
                    GUIHoverWindowElement gUIHoverWindowElement = SpawnRow(productGroup, ingredientsAndCounts[productID][0].mass, null);
                    gUIHoverWindowElement.Mixture = container.virtualProductPartStats.Where((ProductPartStats x) => x.productID == productID).FirstOrDefault();
                    gUIHoverWindowElement.Refresh();
                }
                else if (Stacking)
                {
                    // Stacking: the summed mass from entry 0 plus every part of this product,
                    // including parts skipped in the dictionary for lacking a physics controller.
                    SpawnRow(productGroup, ingredientsAndCounts[productID][0].mass, productParts.Where((ProductPart x) => x.stats.productID == productID).ToList());
                }
                else
                {
                    // Unstacked: one row per pair; a product present only as virtual stats has a
                    // single pair with no part, so it yields one row.
                    foreach (ProductPartMassPair item in ingredientsAndCounts[productID])
                    {
                        SpawnRow(productGroup, item.mass, new List<ProductPart>
                        {
                            item.part
                        });
                    }
                }
            }
        }
        // childCount also counts pooled rows flagged free, so this tests whether any row has been
        // spawned so far, not how many are in use.
        background.enabled = containerProductsTransform.childCount > 0;
        containerProductsTransform.gameObject.SetActive(containerProductsTransform.childCount > 0);
        // Condense shows in unstacked mode and expand in stacking mode, each only with an active
        // list and more than one part or entry.
        condenseArrow.SetActive((containerProductsTransform.gameObject.activeInHierarchy && !Stacking && LastDisplayedProductsCountUnstacked > 1));
        expandArrow.SetActive((containerProductsTransform.gameObject.activeInHierarchy && Stacking && LastDisplayedProductsCountUnstacked > 1));
        // Disabling and re-enabling the ContentSizeFitter makes it recalculate the content size
        // for the newly filled rows.
        contentFitter.enabled = false;
        contentFitter.enabled = true;
        ContentPanelSizeUpdate();
        scrollCanvas.alpha = 0f;
        StartCoroutine(PresentationUtils.ShowGroupAfterFrames(scrollCanvas, 2));
    }

    /// <summary>
    /// Example with stacking: parts of product 5 weighing 1.5 and 2 plus a virtual entry of 0.5
    /// give {5: [mass 4.0]}; unstacked gives two pairs, and the 0.5 is added to the first, so they
    /// read 2.0 and 2.0.
    /// </summary>
    public Dictionary<int, List<ProductPartMassPair>> GetIngredientsAndCounts(Container container, out List<ProductPart> productParts, out List<ProductQuantityPair> virtuals)
    {
        // as ProductPart yields null for other movables, which the where clause drops.
        productParts = (from x in container.MovablesRecursive.Select(delegate (IMovable x)
            {
                return x as ProductPart;
            })
                        where x != null
                        select x).ToList();
        virtuals = (from x in container.virtualProductPartStats
                    select new ProductQuantityPair(x.productID, x.quantity)).ToList();
        Dictionary<int, List<ProductPartMassPair>> dictionary = new Dictionary<int, List<ProductPartMassPair>>();
        foreach (ProductPart productPart in productParts)
        {
            MovablePhysics physicsController = productPart.PhysicsController;
            // Unity's bool conversion is false for a missing or destroyed controller, so such
            // parts are left out of the dictionary.
            if (!physicsController)
            {
                continue;
            }
            int productID = productPart.stats.productID;
            if (!dictionary.ContainsKey(productID))
            {
                dictionary[productID] = new List<ProductPartMassPair>();
                if (Stacking)
                {
                    dictionary[productID].Add(new ProductPartMassPair());
                }
            }
            if (Stacking)
            {
                dictionary[productID][0].mass += productPart.GetMass();
            }
            else
            {
                dictionary[productID].Add(new ProductPartMassPair
                {
                    part = productPart,
                    mass = productPart.GetMass()
                });
            }
        }
        foreach (ProductQuantityPair @virtual in virtuals)
        {
            if (!dictionary.ContainsKey(@virtual.productID))
            {
                dictionary[@virtual.productID] = new List<ProductPartMassPair>
                {
                    new ProductPartMassPair()
                };
            }
            dictionary[@virtual.productID][0].mass += @virtual.quantity;
        }
        return dictionary;
    }

    /// <summary>
    /// Shows a stack without rows: the price label is on, and the icon comes from the container
    /// template for the stack's idToCreate.
    /// </summary>
    public void Show(Stack stack)
    {
        base.gameObject.SetActive(true);
        HoveredContainer = null;
        HoveredStack = stack;
        price.gameObject.SetActive(true);
        price.ShowPrice(stack);
        background.enabled = false;
        containerProductsTransform.gameObject.SetActive(false);
        containerName.text = Localization.Get("container_" + stack.idToCreate);
        expandArrow.SetActive(value: false);
        condenseArrow.SetActive(value: false);
        // Any exception while fetching the template or its icon hides the icon and is not
        // rethrown.
        try
        {
            containerIcon.enabled = true;
            Container component = LanleTix.Singleton<StandsManager>.Me.GetContainerTemplate(stack.idToCreate, false).GetComponent<Container>();
            Sprite active = null;
            Sprite inactive = null;
            PresentationUtils.GetIcon(component, out active, out inactive);
            containerIcon.sprite = active;
        }
        catch
        {
            containerIcon.enabled = false;
        }
    }

    /// <summary>
    /// Acts only while active; frees the rows before deactivating.
    /// </summary>
    public void Hide()
    {
        if (base.gameObject.activeSelf)
        {
            ClearRows();
            base.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (scrollbar.isActiveAndEnabled)
        {
            FakeCanvasPointer.ControlVerticalScroll(scrollbar);
        }

        if (JoyfulInput.IsJoystickControl)
        {
            var deltaRaw = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);

            // Toggles only on the frame the D-pad goes from exactly 0 to negative; any other
            // reading keeps the current value.
            Stacking = _prevDPadValue == 0 && deltaRaw < 0 ? !Stacking : Stacking;

            _prevDPadValue = deltaRaw;
        }
        else if (JoyfulInput.GetButtonDown("Q", InputLibraryType.KEYBOARD))
        {
            Stacking = !Stacking;
        }

        // Unity's bool check also fails for a destroyed container, which stops the refresh
        // countdown.
        if ((bool)HoveredContainer)
        {
            timeSinceLastRefresh -= Time.deltaTime;
            if (timeSinceLastRefresh < 0f)
            {
                Refresh(HoveredContainer);
                timeSinceLastRefresh = 0.5f;
            }
        }
        // Hides when neither a container nor a stack is hovered, including when the hovered object
        // was destroyed.
        if (!HoveredContainer && !HoveredStack)
        {
            Hide();
        }
    }

    /// <summary>
    /// Example: unstacked, product 3 with two parts plus a mixture key expects 3 rows; a count
    /// mismatch rebuilds through Show, and otherwise each key must match a row's productID.
    /// </summary>
    public void Refresh(Container container)
    {
        List<ProductPart> productParts = null;
        List<ProductQuantityPair> virtuals = null;
        Dictionary<int, List<ProductPartMassPair>> ingredientsAndCounts = GetIngredientsAndCounts(container, out productParts, out virtuals);
        int num = 0;
        // spawnedElements also contains rows marked free, so only the rows in use are counted.
        num = (Stacking ? ingredientsAndCounts.Count : ingredientsAndCounts.Sum((KeyValuePair<int, List<ProductPartMassPair>> x) => (x.Key == Constants.Me.fluidInfos.MixtureID) ? 1 : x.Value.Count));
        if (num != spawnedElements.Count((GUIHoverWindowElement x) => !x.IsFree))
        {
            Show(container);
            return;
        }
        // Lazy query, enumerated anew by each Contains call below.
        IEnumerable<int> productIds = spawnedElements.Where((GUIHoverWindowElement x) => !x.IsFree).Select((GUIHoverWindowElement x) => x.productID);
        // Only IDs are compared; when count and IDs match, existing rows keep the values set by
        // the last Show.
        foreach (int key in ingredientsAndCounts.Keys)
        {
            // With a non-negative fluid state the mixture row is stored under its fluid-state group,
            // so it is looked up by that ID and not by the mixture key.
            if (key == Constants.Me.fluidInfos.MixtureID && container.GetContainerFluidState() >= 0)
            {
                if (!productIds.Contains(container.GetContainerFluidState()))
                {
                    Show(container);
                    break;
                }
            }
            else if (!productIds.Contains(key))
            {
                Show(container);
                break;
            }
        }
    }

    /// <summary>
    /// Clamps the content height, then treats positions as screen pixels and moves the window so
    /// its bottom marker sits yMargin above the screen bottom, or its top marker yMargin below the
    /// screen top, else back to yMargin above its parent.
    /// </summary>
    private void ContentPanelSizeUpdate()
    {
        contentLayout.preferredHeight = Mathf.Clamp(containerProductsTransform.sizeDelta.y, 0f, maxContentHeight);
        Transform parent = base.transform.parent;
        Vector3 position = base.transform.position;
        if ((float)parent.position.y < position.y - (float)bottom.position.y)
        {
            position.y = position.y - (float)bottom.position.y + yMargin;
            base.transform.position = position;
        }
        else if ((float)parent.position.y > (float)Screen.height - ((float)top.position.y - position.y) - 2f * yMargin)
        {
            position.y = (float)Screen.height - ((float)top.position.y - position.y) - yMargin;
            base.transform.position = position;
        }
        else
        {
            Vector3 localPosition = base.transform.localPosition;
            localPosition.y = yMargin;
            base.transform.localPosition = localPosition;
        }
    }
}
