/*
 * Shows a hover window with a header and a scrollable list of a container's products.
 * Show(Container, useContentSize) frees pooled rows, sets the header, builds rows through
 * PrepareProductsToShow, and at end of frame sizes the window in UpdateWindowSize and makes it
 * visible. Rows come from GetIngredientsAndCounts, one per product when stacked and one per part
 * otherwise, with one row for the mixture. The stacked mode is a static flag shared by all
 * instances. Changing it calls RefreshView on the window reached through
 * GUIKitchen.Me.hoverWindow, which rebuilds rows and recomputes only the height. Update hides the
 * window once HoveredContainer is null or destroyed.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUIHoverInfoContainer : MonoBehaviour
{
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

    public class ProductPartMassPair
    {
        public ProductPart part;

        public float mass;
    }

    /// <summary>
    /// Number of rows the scroll area shows before its height stops growing, from 1 to 10.
    /// </summary>
    [Header("Window size")]
    [Range(1, 10)]
    public int MaxViewportSize;

    /// <summary>
    /// WindowWidth, ContentHeight and ProductBarWidth are written by UpdateWindowSize and
    /// RefreshView and only shown in the inspector.
    /// </summary>
    [ReadOnly]
    [SerializeField]
    private float WindowWidth;

    [ReadOnly]
    [SerializeField]
    private float ContentHeight;

    [ReadOnly]
    [SerializeField]
    private float ProductBarWidth;

    [Header("Window data - products")]
    [SerializeField]
    private GUIHoverWindowElement productPrefab;

    [SerializeField]
    private List<GUIHoverWindowElement> spawnedProducts;


    [Header("Window management")]
    [SerializeField]
    private RectTransform windowTransform;

    [SerializeField]
    private RectTransform headerTransform;

    [SerializeField]
    private RectTransform headerContent;

    [SerializeField]
    private Scrollbar contentScrollbar;

    [SerializeField]
    private RectTransform scrollRectTransform;

    [SerializeField]
    private RectTransform contentTransform;

    [SerializeField]
    private VerticalLayoutGroup contentLayoutGroup;

    [SerializeField]
    private CanvasGroup myCanvas;

    [SerializeField]
    private GameObject arrowDown;

    [SerializeField]
    private GameObject arrowUp;


    [Header("Content info management")]
    [ReadOnly]
    public Container HoveredContainer;

    [SerializeField]
    private Text headerText;

    [SerializeField]
    private Image headerIcon;

    /// <summary>
    /// Static, so the mode is shared by every instance and kept between Show calls.
    /// </summary>
    private static bool showStacked = true;

    /// <summary>
    /// Uses the first visible row's height for every row; 0 when none are visible.
    /// </summary>
    private float ProductHeight
    {
        get
        {
            if (visibleProducts.Count == 0)
            {
                return 0f;
            }
            return (visibleProducts[0].transform as RectTransform).sizeDelta.y;
        }
    }

    /// <summary>
    /// Example: 5 rows of height 40, spacing 4 and padding 8 top and bottom give 200 + 16 + 16 =
    /// 232.
    /// </summary>
    private float ViewportHeight
    {
        get
        {
            return (float)MaxViewportSize * ProductHeight + (float)(MaxViewportSize - 1) * contentLayoutGroup.spacing + contentLayoutGroup.padding.top + contentLayoutGroup.padding.bottom;
        }
    }

    public int RowCount
    {
        get
        {
            return visibleProducts.Count;
        }
    }

    public int LastDisplayedProductsCountUnstacked { get; private set; }

    public bool IsShown
    {
        get
        {
            return base.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Builds a new list of rows in use on every access.
    /// </summary>
    private List<GUIHoverWindowElement> visibleProducts
    {
        get
        {
            return spawnedProducts.Where((GUIHoverWindowElement x) => !x.IsFree).ToList();
        }
    }

    /// <summary>
    /// Returns the first free pooled row or instantiates a new one under contentTransform; it does
    /// not mark the row used, which PrepareRow does.
    /// </summary>
    private GUIHoverWindowElement FreeRow
    {
        get
        {
            GUIHoverWindowElement val = spawnedProducts.FirstOrDefault((GUIHoverWindowElement x) => x.IsFree);
            if (((bool)val ? true : false))
            {
                return val;
            }
            val = GameObject.Instantiate<GUIHoverWindowElement>(productPrefab);
            spawnedProducts.Add(val);
            ((Component)(object)val).transform.SetParent(contentTransform, false);
            return val;
        }
    }

    /// <summary>
    /// The setter refreshes the window registered on GUIKitchen, which need not be this instance,
    /// and only when the value actually changes.
    /// </summary>
    public static bool ShowStacked
    {
        get
        {
            return showStacked;
        }
        private set
        {
            if (showStacked != value)
            {
                showStacked = value;
                GUIKitchen.Me.hoverWindow.LastDisplayedContainerHover.RefreshView();
            }
        }
    }


    private float _prevDPadValue = 0f;

    /// <summary>
    /// Pending end-of-frame sizing started by Show; Hide stops it so it cannot set alpha back to 1
    /// after hiding.
    /// </summary>
    private Coroutine showRoutine;

    private void Update()
    {
        if (contentScrollbar.isActiveAndEnabled)
        {
            FakeCanvasPointer.ControlVerticalScroll(contentScrollbar);
        }

        if (JoyfulInput.IsJoystickControl)
        {
            var deltaRaw = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);
                       
            // Toggles only on the frame the D-pad goes from exactly 0 to negative, so holding it
            // down toggles once.
            ShowStacked = _prevDPadValue == 0 && deltaRaw < 0 ? !ShowStacked : ShowStacked;

            _prevDPadValue = deltaRaw;
        }
        else if (JoyfulInput.GetButtonDown("Sort", InputLibraryType.KEYBOARD))
        {
            ShowStacked = !ShowStacked;
        }

        // Unity's equality also treats a destroyed container as null.
        if (HoveredContainer == null)
        {
            Hide();
        }
    }

    /// <summary>
    /// Window width is the widest bar plus 100; a wider header widens the window and the bar keeps
    /// the same gap. Example: bars 250 and 300 give bar 300 and width 400; a header of 520 gives
    /// width 520 and bar 420. With no rows, both equal the header width.
    /// </summary>
    private void UpdateWindowSize()
    {
        WindowWidth = 0f;
        ProductBarWidth = 0f;
        foreach (GUIHoverWindowElement visibleProduct in visibleProducts)
        {
            ProductBarWidth = Mathf.Max(ProductBarWidth, visibleProduct.BarWidth);
            WindowWidth = Mathf.Max(WindowWidth, ProductBarWidth + 100f);
        }
        float a = WindowWidth - ProductBarWidth;
        WindowWidth = Mathf.Max(WindowWidth, headerContent.sizeDelta.x);
        ProductBarWidth = Mathf.Max(ProductBarWidth, WindowWidth - a);
        headerTransform.sizeDelta = new Vector2(WindowWidth, headerTransform.sizeDelta.y);
        windowTransform.sizeDelta = new Vector2(WindowWidth, windowTransform.sizeDelta.y);
        ContentHeight = 0f;
        // With fewer rows than MaxViewportSize the scroll area takes the content's own height; at
        // or above it the height is capped at ViewportHeight.
        ContentHeight = ((visibleProducts.Count < MaxViewportSize) ? contentTransform.sizeDelta.y : ViewportHeight);
        scrollRectTransform.sizeDelta = new Vector2(scrollRectTransform.sizeDelta.x, ContentHeight);
        contentScrollbar.value = 1f;
        foreach (GUIHoverWindowElement visibleProduct2 in visibleProducts)
        {
            visibleProduct2.SetContentWidth(ProductBarWidth);
        }
    }
    /// <summary>
    /// headerText must actually be an AutoLocalizedText; the header string ID is the container_
    /// prefix plus the container id.
    /// </summary>
    private void UpdateContainerInfo(Container container)
    {
        (headerText as AutoLocalizedText).StringID = "container_" + container.id;
        (headerText as AutoLocalizedText).Reload(string.Empty);
        Sprite active = null;
        Sprite inactive = null;
        PresentationUtils.GetIcon(container, out active, out inactive);
        headerIcon.sprite = active;
    }

    /// <summary>
    /// useContentSize reaches only PrepareRow; ClearWindow runs with its default and sets every
    /// pooled row to auto size first.
    /// </summary>
    public void Show(Container container, bool useContentSize)
    {
        base.gameObject.SetActive(true);
        HoveredContainer = container;
        ClearWindow();
        UpdateContainerInfo(container);
        PrepareProductsToShow(container, useContentSize);
        arrowDown.SetActive(showStacked && visibleProducts.Count > 0);
        arrowUp.SetActive(!showStacked && visibleProducts.Count > 0);
        // The window keeps its current alpha, 0 after Hide, until this delegate sizes it and sets
        // 1; showRoutine is cleared once it has run.
        showRoutine = LanleTix.Singleton<CoroutineManager>.Me.StartWaitForEndOfFrame(delegate
        {
            UpdateWindowSize();
            myCanvas.alpha = 1f;
            showRoutine = null;
        });
    }

    public void Hide()
    {
        // Acts only while active, so a second call does nothing.
        if (IsShown)
        {
            ClearWindow();
            base.gameObject.SetActive(false);
            myCanvas.alpha = 0f;
            if (showRoutine != null)
            {
                LanleTix.Singleton<CoroutineManager>.Me.StopCoroutine(showRoutine);
                showRoutine = null;
            }
        }
    }

    /// <summary>
    /// Rebuilds rows for the current container without touching the header or widths; rows take
    /// fixed width from the last UpdateWindowSize, and only the scroll height is recomputed at end
    /// of frame.
    /// </summary>
    public void RefreshView()
    {
        ClearWindow();
        PrepareProductsToShow(HoveredContainer, false);
        arrowDown.SetActive(showStacked && visibleProducts.Count > 0);
        arrowUp.SetActive(!showStacked && visibleProducts.Count > 0);
        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForEndOfFrame(delegate
        {
            ContentHeight = ((visibleProducts.Count < MaxViewportSize) ? contentTransform.sizeDelta.y : ViewportHeight);
            scrollRectTransform.sizeDelta = new Vector2(scrollRectTransform.sizeDelta.x, ContentHeight);
            contentScrollbar.value = 1f;
        });
    }

    /// <summary>
    /// Frees every pooled row and sets its AutoUpdateSize, so rows keep these settings until
    /// PrepareRow changes them.
    /// </summary>
    private void ClearWindow(bool useContentSize = true)
    {
        foreach (GUIHoverWindowElement spawnedProduct in spawnedProducts)
        {
            spawnedProduct.IsFree = true;
            spawnedProduct.AutoUpdateSize = useContentSize;
        }
    }

    /// <summary>
    /// The mixture key gets one row; otherwise rows follow ShowStacked, one per product with summed
    /// mass or one per part.
    /// </summary>
    private void PrepareProductsToShow(Container container, bool useContentSize)
    {
        List<ProductPart> productParts = null;
        List<ProductQuantityPair> virtuals = null;
        Dictionary<int, List<ProductPartMassPair>> ingredientsAndCounts = GetIngredientsAndCounts(container, out productParts, out virtuals);
        LastDisplayedProductsCountUnstacked = productParts.Count + virtuals.Count;
        foreach (KeyValuePair<int, List<ProductPartMassPair>> item in ingredientsAndCounts)
        {
            int key = item.Key;
            ProductGroup val;
            if (key == Constants.Me.fluidInfos.MixtureID && container.GetContainerFluidState() >= 0)
            {
                val = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(container.GetContainerFluidState());
            }
            else
            {
                val = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(key);
            }
            if (key == Constants.Me.fluidInfos.MixtureID)
            {
                // The mixture row carries the container's virtual stats entry for that ID, or null
                // when none matches.
                ProductPartStats mixture = container.virtualProductPartStats.Where((ProductPartStats x) => x.productID == key).FirstOrDefault();
                PrepareRow(val, item.Value[0].mass, mixture: mixture, productParts: null, useContentSize: useContentSize);
            }
            else if (ShowStacked)
            {
                PrepareRow(val, item.Value[0].mass, productParts.Where((ProductPart x) => x.stats.productID == key).ToList(), null, useContentSize);
            }
            else
            {
                foreach (ProductPartMassPair item2 in item.Value)
                {
                    PrepareRow(val, item2.mass, new List<ProductPart>
                    {
                        item2.part
                    }, null, useContentSize);
                }
            }
        }
    }

    /// <summary>
    /// Marks the row used before filling it; a mixture is assigned only when given, and fixed width
    /// comes from ProductBarWidth set by the last UpdateWindowSize.
    /// </summary>
    private void PrepareRow(ProductGroup productGroup, float quantity, List<ProductPart> productParts, ProductPartStats mixture = null, bool useContentSize = true)
    {
        GUIHoverWindowElement gUIHoverWindowElement = FreeRow;
        gUIHoverWindowElement.IsFree = false;
        gUIHoverWindowElement.Count = quantity;
        gUIHoverWindowElement.ProductParts = productParts;
        if (mixture != null)
        {
            gUIHoverWindowElement.Mixture = mixture;
        }
        gUIHoverWindowElement.Fill(productGroup);
        if (!useContentSize)
        {
            gUIHoverWindowElement.SetContentWidth(ProductBarWidth);
        }
        else
        {
            gUIHoverWindowElement.AutoUpdateSize = true;
        }
    }

    /// <summary>
    /// Reads the static ShowStacked, the same flag PrepareProductsToShow checks. Example: stacked,
    /// parts of product 2 weighing 1 and 3 plus a virtual 0.5 give {2: [mass 4.5]}; unstacked gives
    /// pairs of 1.5 and 3, as the virtual quantity joins the first pair.
    /// </summary>
    public Dictionary<int, List<ProductPartMassPair>> GetIngredientsAndCounts(Container container, out List<ProductPart> productParts, out List<ProductQuantityPair> virtuals)
    {
        productParts = (from x in container.MovablesRecursive.Where((IMovable x) => x is ProductPart).Select(delegate (IMovable x)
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
            // Parts whose physics controller is missing or destroyed stay in productParts but get
            // no dictionary entry.
            if (!productPart.PhysicsController)
            {
                continue;
            }
            int productID = productPart.stats.productID;
            if (!dictionary.ContainsKey(productID))
            {
                dictionary[productID] = new List<ProductPartMassPair>();
                if (ShowStacked)
                {
                    dictionary[productID].Add(new ProductPartMassPair());
                }
            }
            if (ShowStacked)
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
}
