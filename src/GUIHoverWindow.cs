/*
 * Positions and fades the single hover panel that hosts the product, tool, container, stack and
 * taste sub-windows. Each public Show overload returns early while clicks are locked and sets a
 * 300-unit rightward offset. Most then go through the private Show, which hides every sub-window,
 * stores the world anchor point and reactivates the root, before filling the matching sub-window
 * and recording currentDisplayed. Update follows the anchor on screen each frame and drives
 * canvasGroup alpha from visibilityPercent. The panel fades in after a short frame delay and fades
 * out when Hide(Clickable) requests a smooth hide.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Root of all hover windows (e.g. product/tool hover window)
/// </summary>
public class GUIHoverWindow : MonoBehaviour
{
    private Vector3 pos;
    private Vector3 interpolatedPos;
    private Vector2 posOffset;

    [SerializeField]
    private GUIHoverProduct productWindow;
    [SerializeField]
    private GUIHoverTool toolWindow;
    /// <summary>
    /// The container sub-window currently in use; Awake sets it to the first list entry, so
    /// containerWindows must not be empty.
    /// </summary>
    private GUIHoverInfoContainer containerWindow;
    [SerializeField]
    private List<GUIHoverInfoContainer> containerWindows;
    [SerializeField]
    private GUIHoverInfoStack stackWindow;
    [SerializeField]
    private GUIHoverTaste tasteWindow;

    [SerializeField]
    private CanvasGroup canvasGroup;

    public float fadeSpeed = 2.5f;
    private bool productsMultiselect;
    private bool smoothHide;
    private float visibilityPercent;

    public bool Shown
    {
        get
        {
            // Checks only the current container sub-window, not every entry of containerWindows.
            return productWindow.isActiveAndEnabled || containerWindow.isActiveAndEnabled || stackWindow.isActiveAndEnabled || toolWindow.isActiveAndEnabled || tasteWindow.isActiveAndEnabled;
        }
    }

    public int ProductSpicesCount => productWindow.SpiceCount;

    public int ContainerRowCount => containerWindow.RowCount;

    public int ContainerLastDisplayedProductsCountUnstacked {
        get
        {
            return containerWindow.LastDisplayedProductsCountUnstacked;
        }
    }

    public GUIHoverInfoContainer LastDisplayedContainerHover => containerWindows[currentContainerWindowID];

  
    /// <summary>
    /// Frames counted while shown; fade-in starts only once it passes 2, and a smooth hide resets
    /// it.
    /// </summary>
    int displayFrameDelay;
    Clickable currentDisplayed;

    int currentContainerWindowID = 0;
    void Awake()
    {
        containerWindow = containerWindows[currentContainerWindowID];
    }

    void Start()
    {
        HideImmediate();
    }

    void Update()
    {
        if (GUIKitchen.Me.SideMenusShouldBeHidden)
        {
            HideImmediate();
        }
        UpdatePosition();
        if (smoothHide)
        {
            // Fades out 1.3 times faster than in: with fadeSpeed 2.5, full to empty takes about
            // 0.31 s versus 0.4 s to fade in. Unscaled time keeps fades running when timeScale is
            // 0.
            visibilityPercent -= Time.unscaledDeltaTime * fadeSpeed * 1.3f;
            displayFrameDelay = 0;
            if (visibilityPercent <= 0)
            {
                HideImmediate();
            }
        }
        else if (Shown)
        {
            displayFrameDelay++;
            if (displayFrameDelay > 2)
            {
                visibilityPercent += Time.unscaledDeltaTime * fadeSpeed;
            }
        }
        visibilityPercent = Mathf.Clamp01(visibilityPercent);
        canvasGroup.alpha = PresentationUtils.SinPow01WithMargins(visibilityPercent, 0.6f, 0.0f, 0.2f);
    }

    public void Show(Container container)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        // The container is re-shown only when neither the active container sub-window nor the
        // taste sub-window already shows it. The next entry of containerWindows is then used in
        // rotation; with 2 entries the ID alternates 0, 1, 0.
        if(!containerWindow.isActiveAndEnabled ||
            containerWindow.HoveredContainer != container)
        {
            if(!tasteWindow.isActiveAndEnabled || tasteWindow.HoveredContainer != container)
            {
                currentContainerWindowID = (currentContainerWindowID + 1) % containerWindows.Count;
                containerWindow = containerWindows[currentContainerWindowID];
                Show(container.transform);
                containerWindow.Show(container, true);
            }
        }
        
        currentDisplayed = container;
    }

    public void Show(Product product)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        if (!productWindow.isActiveAndEnabled || productWindow.HoveredProduct != product)
        {
            Show(product.transform.position);
            productWindow.ShowProduct(product);
        }
        
        currentDisplayed = product;
    }

    public void Show(ProductPart part)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        // Coming back from a multi-part view forces a refresh even for the same part, because the
        // overload below sets productsMultiselect.
        if (!productWindow.isActiveAndEnabled || productWindow.HoveredPart != part || productsMultiselect)
        {
            Show(part.transform.position);
            productWindow.Show(part);
            productsMultiselect = false;
        }
        
        currentDisplayed = part;
    }

    public void Show(ProductPart part, List<ProductPart> others)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        // Unlike the single-part overload, this one re-shows on every call and marks the
        // multi-select state.
        Show(part.transform.position);
        productWindow.Show(part, others);
        productsMultiselect = true;
        
        currentDisplayed = part;
    }

    public void Show(DummyMovable dm)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        Show(dm.PhysicsController.MoveRigidbody.position);
        toolWindow.Show(dm);
        
        currentDisplayed = dm;
    }

    public void Show(MovableTool tool)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        // Anchors at the mean of the collider bounds centers: two colliders centered at (0,0,0)
        // and (2,0,0) give (1,0,0).
        Vector3 center = Vector3.zero;
        foreach (var col in tool.PhysicsController.colliders)
        {
            center += col.bounds.center;
        }
        center /= tool.PhysicsController.colliders.Count;

        Show(center);
        toolWindow.Show(tool);
        
        currentDisplayed = tool;
    }

    public void Show(Stack stack)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }

        posOffset = new Vector2(300f, 0f);

        Show(stack.transform);
        stackWindow.Show(stack);
        
        currentDisplayed = stack;
    }

    public void ShowTaste(Container container, Dictionary<int, float> tastes)
    {
        if (LanleTix.Singleton<KitchenInput>.Me.ClickLocked)
        {
            return;
        }
        
        posOffset = new Vector2(300f, 0f);
        
        Show(container.transform);
        tasteWindow.Show(container, tastes);
        
        currentDisplayed = container;
    }

    void Show(Vector3 worldPosition)
    {
        // Every sub-window is hidden first, so only the one filled next stays visible.
        HideImmediate();
        pos = worldPosition;
        UpdatePosition();
        gameObject.SetActive(true);
        smoothHide = false;
    }

    void Show(Transform worldPosition)
    {
        Show(worldPosition.position);
    }

    public void Hide(Clickable sender)
    {
        // A hide request applies when it comes from the displayed object, or when neither
        // KitchenInput's CurrentHovered nor secondHovered is that object. Otherwise it is ignored,
        // so leaving some other object does not fade a panel still in use.
        if (sender == currentDisplayed || (LanleTix.Singleton<KitchenInput>.Me.CurrentHovered != currentDisplayed && LanleTix.Singleton<KitchenInput>.Me.secondHovered != currentDisplayed))
        {
            smoothHide = true;
            return;
        }
    }

    public void HideImmediate()
    {
        // Only the sub-windows are hidden; the root stays active, visibilityPercent is left as is,
        // and smoothHide is cleared only when something was shown.
        if (containerWindows.Any(x => x.IsShown) || stackWindow.IsShown || productWindow.IsShown || toolWindow.IsShown || tasteWindow.IsShown)
        {
            containerWindows.ForEach(x => x.Hide());
            stackWindow.Hide();
            productWindow.Hide();
            toolWindow.Hide();
            tasteWindow.Hide();
            smoothHide = false;
        }
    }

    void UpdatePosition()
    {
        RectTransform canvasRect = GUIKitchen.Me.GetComponent<RectTransform>();
        // While nearly invisible the panel snaps to the new anchor; otherwise it moves 35% of the
        // remaining distance each frame, so the easing speed depends on frame rate.
        if (canvasGroup.alpha < 0.15f)
            interpolatedPos = pos;
        else
            interpolatedPos = Vector3.Lerp(interpolatedPos, pos, 0.35f);
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(interpolatedPos);
        // Maps viewport 0..1 to coordinates centered on the canvas: on a 1920-wide canvas,
        // viewport x 0.75 gives 1440 - 960 = 480, and posOffset then adds 300 to give 780.
        Vector2 screenPos = new Vector2(viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
                                        //not inverted in viewport space
                                        viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f) + posOffset;


        GetComponent<RectTransform>().anchoredPosition = screenPos;

    }
}
