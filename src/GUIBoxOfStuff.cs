/*
 * A store window that lists buyable items as spawned button rows and buys the selected one. It has
 * two modes: store mode, where tabs call ShowProducts, ShowSpices, ShowLiquids or ShowUtensils,
 * and plate checkout mode, where ShowCheckout lists checkout containers of one category. Each Show
 * method clears the rows, spawns new ones into spawnedElements and then calls SortButtons, which
 * reorders the list, renumbers Index, fixes sibling order and wires explicit up/down navigation.
 * React tracks the selected row, and BuyPressed creates the selected item at the player's spawn
 * point, raises OnBuy and closes the window. Per-tab arrays and the plate category/subid fields
 * let a reopened window return to the last row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using CS.Quests;
using UnityEngine;
using UnityEngine.UI;
using TelteVel;
using LanleTix;

/// <summary>
/// General Pupose UI element that can be used to show a list of objects which can be categorized by different criteria and can have different orders.
/// It is not very versatile and is currently aimed at specific needs.
/// </summary>
public class GUIBoxOfStuff : GUIGenericWindow
{
    [SerializeField] private UnityEngine.UI.Text titleText;
    [SerializeField] private Transform contentPanel;
    [SerializeField] private GUIBoxOfStuffTabContols storeTabs;
    [SerializeField] private GUIBoxOfStuffTabContols plateTabs;
    [SerializeField] private GUIBoxOfStuffOrderingControls ordering;
    [SerializeField] private Scrollbar scroll;
    /// <summary>
    /// Created in Awake and given spawnedElements as its item source, so the tracker follows
    /// selection and scrolling over the current rows.
    /// </summary>
    StuffTracker tracker;
    [SerializeField] private GameObject previewPanel;
    [SerializeField] private Image previewImage;
    [SerializeField] private Button buyButton;
    [SerializeField] private Text buyText;
    /// <summary>
    /// Together with viewportBottom, this sets the vertical band that UpdateVisibilities tests rows
    /// against.
    /// </summary>
    [SerializeField] private Transform viewportTop;
    [SerializeField] private Transform viewportBottom;

    [SerializeField] private GUIBoxOfStuffButton buttonTemplate;

    /// <summary>
    /// True only while the plate checkout is open. MakePurchase passes it to CreateContainer so
    /// plates are built as checkout containers.
    /// </summary>
    private bool isCheckout;

    /// <summary>
    /// Indexed by storeTabs.CurrentTab. Each slot holds the Content of the last selected row, and
    /// null means no row was selected when the tab was saved.
    /// </summary>
    object[] lastRecordedContentsOfStoreTabs;
    /// <summary>
    /// The fallback scroll position for each tab, used when no remembered row is found. Awake fills
    /// every slot with 1.
    /// </summary>
    float[] lastRecordedScrollValuesOfStoreTabs;

    public class StuffTracker : GUIScrollSelectionTracker<GUIBoxOfStuffButton> { }

    /// <summary>
    /// Kept in display order: SortButtons replaces this list with a sorted copy instead of
    /// reordering it in place.
    /// </summary>
    private List<GUIBoxOfStuffButton> spawnedElements = new List<GUIBoxOfStuffButton>();

    public GUIBoxOfStuffButton CurrentSelectedButton { get { return currentSelectedButton; } }

    /// <summary>
    /// Static, so subscribers hear purchases from any instance. It is raised only when the manager
    /// returned a non-null new object.
    /// </summary>
    public static event Action<Clickable> OnBuy;

    /// <summary>
    /// Decides what React remembers: the plate subid in plate mode, or the per-tab row content in
    /// store mode.
    /// </summary>
    public bool PlatesModeOn { get; private set; }

    public override void OpenWindow()
    {
        CS.Quests.QuestsPanel.Me.MinimizeToLastState();
        base.OpenWindow();

        // Store mode shows the store tab strip and hides the plate tabs, then reopens the tab that
        // was current at the last close.
        storeTabs.Show();
        plateTabs.Hide();

        //Restoring the last row selection, when the player closes the window an reopens it
        storeTabs.ShowStoreTabByNumber(storeTabs.CurrentTab);

        GUIKitchen.Me.money.ShowNeutral();

        // Leaving plate mode hides the preview panel, because the preview image is only filled for
        // plates.
        PlatesModeOn = false;
        previewPanel.SetActive(false);
        SetCursorAtOpen();
        isCheckout = false;
        ordering.SetHighlight(currentSortMode);
        titleText.text = Localization.Get("header_store");

        // Store mode and plate mode use different window heights; see regularModeHeight and
        // plateModeHeight.
        SetHeight(regularModeHeight);
    }

    public void OpenPlateCheckoutWindow()
    {
        base.OpenWindow();

        storeTabs.Hide();
        plateTabs.Show();
        plateTabs.ShowPlateStyleByNumber(plateTabs.CurrentTab);

        PlatesModeOn = true;

        previewPanel.SetActive(true);
        // currentPlateCategory starts at -1, so the first opening shows category 2. Later openings
        // reuse whichever category ShowCheckout last displayed.
        ShowCheckout(currentPlateCategory >= 0? currentPlateCategory : 2);
        // Kept hidden until a selected row supplies a preview sprite.
        previewImage.enabled = false;
        SetCursorAtOpen();
        isCheckout = true;
        ordering.SetHighlight(currentSortMode);

        // Re-applies the existing selection with canDeselect false, so reopening never toggles it
        // off and the preview sprite is restored.
        if(currentSelectedButton)
            React(currentSelectedButton, false);
        titleText.text = Localization.Get("header_plates");

        SetHeight(plateModeHeight);
    }

    public override void CloseWindow()
    {
        CS.Quests.QuestsPanel.Me.MaximizeToLastState();
        base.CloseWindow();
        // Closing returns the cursor to locked and hidden, whichever input device opened the
        // window.
        KitchenInput.Me.CursorLocked = true;
        KitchenInput.Me.CursorVisible = false;
    }

    /// <summary>
    /// The first SetCursor argument is true under joystick control and false otherwise; the second
    /// is true in both cases.
    /// </summary>
    void SetCursorAtOpen()
    {
        if (JoyfulInput.IsJoystickControl)
        {
            KitchenInput.Me.SetCursor(true, true);
        }
        else
        {
            KitchenInput.Me.SetCursor(false, true);
        }
    }

    void SetHeight(float height)
    {
        // Resizes this window's own RectTransform vertically and keeps its current anchors.
        RectTransform rt = transform as RectTransform;
        rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
    }

    public float regularModeHeight = 807;
    public float plateModeHeight = 773;

    void Awake()
    {
        // The tracker is added at runtime rather than serialized, and Init gets a lambda instead
        // of the list itself. The lambda still returns the current list after SortButtons replaces
        // it.
        tracker = gameObject.AddComponent<StuffTracker>();
        tracker.RetakeControl = true;

        tracker.Init(
            () => spawnedElements,
            null,
            this.scroll);

        // Both arrays are sized by storeTabs.tabCount, so tab numbers outside 0..tabCount-1 are
        // rejected by the guards in the save and restore methods.
        lastRecordedContentsOfStoreTabs = new object[storeTabs.tabCount];
        lastRecordedScrollValuesOfStoreTabs = new float[storeTabs.tabCount];
        for (int i = 0; i < lastRecordedContentsOfStoreTabs.Length; i++)
            lastRecordedScrollValuesOfStoreTabs[i] = 1;
    }

    /// <summary>
    /// SwitchSorting cycles through these in declaration order, so reordering the members changes
    /// the cycle.
    /// </summary>
    public enum SortMode { Name, NameDescending, Price, PriceDescending }
    /// <summary>
    /// Static, so the chosen order carries over between openings and instances.
    /// </summary>
    public static SortMode currentSortMode = SortMode.Name;

    void Update()
    {
        // While paused, nothing runs this frame, including input, buy-button state, resizing and
        // row culling.
        if (GameManager.Paused)
            return;



        if (JoyfulInput.IsJoystickControl)
        {
            float dPadX = JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
            // Sorting switches only on the frame the D-pad leaves exactly zero, so holding it does
            // not repeat. For example, the values 0, 1, 1, 0, -1 give one step right and then one
            // step left.
            if (_predDPadValue == 0 && dPadX > 0)
            {
                SwitchSorting();
            }
            else if (_predDPadValue == 0 && dPadX < 0)
            {
                SwitchSorting(false);
            }

            ordering.SetHighlight(currentSortMode);

            _predDPadValue = dPadX;
        }
        else
        {
            // Without a joystick, the scrollbar is driven through FakeCanvasPointer and the
            // keyboard Sort button steps forward only.
            FakeCanvasPointer.ControlVerticalScroll(scroll);

            if (JoyfulInput.GetButtonDown("Sort", InputLibraryType.KEYBOARD))
            {
                SwitchSorting();
                ordering.SetHighlight(currentSortMode);
            }
        }

        // Because of the else-if, an alt-click in the same frame as a right-click close is
        // ignored. Each action also needs the matching player ability.
        if(JoyfulInput.GetButtonDown("RightClick") && Player.Me.HasAbilityForSchool(PlayerActionAbility.RightClickShop))
        {
            CloseWindow();
        }
        else if (JoyfulInput.GetButtonDown("AltClick") && Player.Me.HasAbilityForSchool(PlayerActionAbility.BuyProducts))
        {
            BuyPressed();
        }

        GUIKitchen.Me.money.BumpVisibility();
        // The buy button is enabled only when a row is selected and its price label reports it
        // affordable.
        buyButton.interactable = currentSelectedButton && currentSelectedButton.CanAfford;
        buyText.color = buyButton.interactable ? GUIKitchen.Me.ActiveTextColor : GUIKitchen.Me.DisabledTextColor;

        // Both run every frame, so row height and off-screen culling track list changes and
        // scrolling without explicit calls.
        UpdateSize();
        UpdateVisibilities();
    }

    void Clear()
    {
        // Destroys every spawned row and empties the list; the Show methods call this before
        // spawning the new set.
        foreach (var v in spawnedElements)
        {
            GameObject.Destroy(v.gameObject);
        }

        spawnedElements.Clear();
    }

    GUIBoxOfStuffButton currentSelectedButton = null;

    /// <summary>
    /// The click callback given to every row. Because canDeselect is true, clicking the selected
    /// row again clears the selection.
    /// </summary>
    public void React(GUIBoxOfStuffButton button)
    {
        React(button, true);
    }

    /// <summary>
    /// With canDeselect false the button is always selected. With true, clicking the current row
    /// deselects it, resets currentPlateSubid to -1 in plate mode, or stores null for the current
    /// store tab.
    /// </summary>
    void React(GUIBoxOfStuffButton button, bool canDeselect)
    {
        if (currentSelectedButton != null)
        {
            currentSelectedButton.SetHighlighted(false);
        }

        // Snapshot of the preview panel's state, compared after UpdateSize to decide whether the
        // joystick scroll needs refreshing.
        var prevState = previewPanel.activeSelf;
        if (canDeselect && button == currentSelectedButton)
        {
            currentSelectedButton = null;
            previewImage.enabled = false;

            if (PlatesModeOn)
            {
                currentPlateSubid = -1;
            }
            else
            {
                //Saving null as content, for signaling that there was no row selected
                lastRecordedContentsOfStoreTabs[storeTabs.CurrentTab] = null;
            }
        }
        else
        {
            currentSelectedButton = button;

            if (button != null)
            {
                button.SetHighlighted(true);
            }
                
            // Preview sprites come only from Container content, and the image is shown only in
            // plate mode.
            if (button.PreviewSprite && PlatesModeOn)
            {
                previewImage.enabled = true;
                previewImage.sprite = button.PreviewSprite;
            }
            else
            {
                previewImage.enabled = false;
            }

            if(PlatesModeOn)
            {
                Container cont = button.Content as Container;
                if (cont)
                {
                    // Keeps the last two decimal digits of the id as the subid; for example, id
                    // 235 gives 35. ShowCheckout compares this against the subid it parses from
                    // each asset name.
                    currentPlateSubid = cont.id % 100;
                }
            }
        }

        

        UpdateSize();
        // if the preview gets shown or hidden and we're using a controller it can mean that the button we're currently hovering
        // should be scrolled back to, so refresh the scroll
        if (previewPanel.activeSelf != prevState && JoyfulInput.IsJoystickControl)
            tracker.RefreshScroll();
    }

    public void BuyPressed()
    {
        // Does nothing when no row is selected.
        if (currentSelectedButton != null)
        {
            MakePurchase(currentSelectedButton);
        }
    }

    /// <summary>
    /// Checks the content as ProductGroup, then Container, then Tool, and the first match handles
    /// it. Nothing is created while the player already has an ActiveMovable, but a matched type
    /// still closes the window. Content of any other type leaves the window open.
    /// </summary>
    void MakePurchase(GUIBoxOfStuffButton button)
    {
        // container or product group, find which and purchase it
        ProductGroup productGroup = button.Content as ProductGroup;
        if (productGroup != null)
        {
            if(Player.Me.ActiveMovable == null)
            {
                Product newObject;
                // The sound and OnBuy follow only a successful, non-null creation.
                if ((newObject = ProductsManager.Me.CreateProduct(productGroup.id, Player.Me.MainSpawnPoint, true)) != null)
                {
                    MasterAudio.PlaySound("Purchasing");

                    if (OnBuy != null)
                        OnBuy(newObject);
                }
            }
            CloseWindow();
            return;
        }

        Container container = button.Content as Container;
        if (container)
        {
            if(Player.Me.ActiveMovable == null)
            {
                Container newObject;
                // different creation logic depending on whether we're buying a proper container or a plate (checkout container)
                if ((newObject = StandsManager.Me.CreateContainer(container.id, Player.Me.MainSpawnPoint, false, true, isCheckout)) != null)
                {
                    MasterAudio.PlaySound("Purchasing");

                    if (OnBuy != null)
                        OnBuy(newObject);
                }
            }
            CloseWindow();
            return;
        }

        Tool tool = button.Content as Tool;
        if (tool)
        {
            if(Player.Me.ActiveMovable == null)
            {
                Tool newObject;
                if ((newObject = ToolsManager.Me.CreateTool(tool.id, Player.Me.MainSpawnPoint, false, true)) != null)
                {
                    // Tools also unlock an achievement on every successful purchase.
                    GamingPlatformManager.Achievements.UnlockAchievement("BUY_TOOL");

                    MasterAudio.PlaySound("Purchasing");

                    if (OnBuy != null)
                        OnBuy(newObject);
                }
            }
            CloseWindow();
            return;
        }
    }

    bool CanPurchaseTheObjectInThisRow(GUIBoxOfStuffButton button)
    {
        // Passed to every row as its checkAction, so a row's Click runs React only when the
        // content is affordable.
        return PresentationUtils.CanAfford(button.Content);
    }

    public void SaveCurrentRowSelectionForStoreTab()
    {
        int index = storeTabs.CurrentTab;

        // Guards against a tab number outside the arrays, or a call before Awake has created them.
        if (index < 0 || lastRecordedContentsOfStoreTabs == null || lastRecordedScrollValuesOfStoreTabs == null || index >= lastRecordedContentsOfStoreTabs.Length)
            return;

        // With a selection, the row's content is stored and the scroll slot is left alone. Without
        // one, only the scroll value is stored.
        if (currentSelectedButton)
        {
            lastRecordedContentsOfStoreTabs[index] = currentSelectedButton.Content;
        }
        else
        {
            lastRecordedScrollValuesOfStoreTabs[index] = scroll.value;
        }
    }

    public void FocusOnPreviouslySelectedRowInStoreTab()
    {
        int index = storeTabs.CurrentTab;

        if (index < 0 || lastRecordedContentsOfStoreTabs == null || lastRecordedScrollValuesOfStoreTabs == null || index >= lastRecordedContentsOfStoreTabs.Length)
            return;

        object closestPreviousButtonContent = lastRecordedContentsOfStoreTabs[index];

        bool rowFoundAndFocussed = false;

        //If any row was selected with the last save, the next for loop will look for it in the spawned elements
        if (closestPreviousButtonContent != null)
        {
            foreach (GUIBoxOfStuffButton button in spawnedElements)
            {
                // Compares Content as object, which is reference equality. The same instance must
                // reappear in the rebuilt rows for a match.
                if (button.Content == closestPreviousButtonContent)
                {
                    rowFoundAndFocussed = true;
                    // Focusing with reaction selects the row, so its highlight and preview return.
                    StartCoroutine(FocusOnRow(button));
                    break;
                }
            }
        }

        //When no row was selected at the last save or there wasn't found the last selected row, the scrolling must be done manualy
        if (!rowFoundAndFocussed)
        {
            float lastRecordedScrollValue = lastRecordedScrollValuesOfStoreTabs[index];
            // The fallback restores the saved scroll value and focuses the first row in the event
            // system without selecting it.
            this.scroll.value = lastRecordedScrollValue;

            int elementIndex = 0;
            if (elementIndex < spawnedElements.Count)
            {
                StartCoroutine(FocusOnRow(spawnedElements[elementIndex], false));
            }
        }
    }

    /// <summary>
    /// Clones the template under contentPanel; worldPositionStays is false so layout values are
    /// kept. Callers set a provisional Index, which SortButtons renumbers.
    /// </summary>
    GUIBoxOfStuffButton SpawnButton(string stringID, Action<GUIBoxOfStuffButton> action, Predicate<GUIBoxOfStuffButton> checker, object content)
    {
        GUIBoxOfStuffButton newButton = Instantiate(buttonTemplate).GetComponent<GUIBoxOfStuffButton>();
        newButton.transform.SetParent(contentPanel, false);
        newButton.SetData(stringID, action, checker, content);
        spawnedElements.Add(newButton);

        return newButton;
    }

    public enum ProductType { Regular, Liquid, Spice }
    /// <summary>
    /// Regular excludes anything fluid or spice, Spice keeps only spices, and Liquid keeps only
    /// fluids. A product flagged as both appears under Spice and under Liquid. A row also needs the
    /// product unlocked, and then either a place on the tutorial list while the shop is blocked, or
    /// no place on the ignore list.
    /// </summary>
    public void ShowProductGroup(ProductType type)
    {
        Clear();

        // spawn all products
        var products = ProductsManager.Me.GetProductsEnumerator();
        int counter = -1;

        while (products.MoveNext())
        {
            //If it is a regular type of products group, then liquids and spices must be inored
            if (type == ProductType.Regular)
            {
                if (products.Current.Value.fluid || products.Current.Value.spice)
                    continue;
            }

            //If it is an spices showcase, then any other type of product must be ignored
            if (type == ProductType.Spice)
            {
                if (!products.Current.Value.spice)
                    continue;
            }

            //If it is the liquids showcase, then any other type of products must be ignored
            if (type == ProductType.Liquid)
            {
                if (!products.Current.Value.fluid)
                    continue;
            }

            if (ProductsManager.Me.IsProductUnlocked(products.Current.Key))
            {
                if(FirstPlayTutorial.BlockShop)
                {
                    if(productsToShowInTutorial.Contains(products.Current.Key))
                    {
                        var x = SpawnButton("product_" + products.Current.Key, React, CanPurchaseTheObjectInThisRow, products.Current.Value);
                        // counter starts at -1, so the pre-increment numbers rows 0, 1, 2 in spawn
                        // order.
                        x.Index = ++counter;
                    }
                }
                else if(!productsToIgnore.Contains(products.Current.Key))
                {
                    var x = SpawnButton("product_" + products.Current.Key, React, CanPurchaseTheObjectInThisRow, products.Current.Value);
                    x.Index = ++counter;
                }
            }
        }

        tracker.NegatePreviousSelected();
        SortButtons();
    }

    public void ShowProducts()
    {
        ShowProductGroup(ProductType.Regular);
    }

    public void ShowSpices()
    {
        ShowProductGroup(ProductType.Spice);
    }

    public void ShowLiquids()
    {
        ShowProductGroup(ProductType.Liquid);
        // Only the liquids view activates this object.
        tutorialEmptyObject.SetActive(true);
    }

    /// <summary>
    /// Ids excluded from normal store views; ignored while FirstPlayTutorial.BlockShop is on.
    /// </summary>
    public List<int> productsToIgnore = new List<int>();
    public List<int> containersToIgnore = new List<int>();
    public List<int> toolsToIgnore = new List<int>();

    /// <summary>
    /// While BlockShop is on, only these ids are shown, whatever the ignore lists hold.
    /// </summary>
    public List<int> productsToShowInTutorial;
    public List<int> containersToShowInTutorial;
    public List<int> toolsToShowInTutorial;

    [SerializeField] private GameObject tutorialEmptyObject;

    [ContextMenu("Sort products to ignore")]
    public void SortProductsToIgnore()
    {
        // Sorts in place in ascending order. Lookups use Contains, which does not depend on order.
        productsToIgnore.Sort();
    }

    [ContextMenu("Sort lists to ignore")]
    public void SortLists()
    {
        productsToIgnore.Sort();
        containersToIgnore.Sort();
        toolsToIgnore.Sort();
    }

    /// <summary>
    /// Containers and then tools go into one list; counter continues across both loops before
    /// sorting mixes them.
    /// </summary>
    public void ShowUtensils()
    {
        Clear();

        // spawn all containers
        List<string> containerBundle = AssetBundleManager.Me.GetAllAssetNames(AssetBundleType.CONTAINERS);
        int counter = -1;

        foreach (var v in containerBundle)
        {
            GameObject go = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.CONTAINERS, v);
            if (go)
            {
                Container container = go.GetComponent<Container>();
                if (container)
                {
                    if(FirstPlayTutorial.BlockShop)
                    {
                        if(containersToShowInTutorial.Contains(container.id))
                        {
                            var x = SpawnButton("container_" + container.id, React, CanPurchaseTheObjectInThisRow, container);
                            x.Index = ++counter;
                        }
                    }
                    else if(!containersToIgnore.Contains(container.id))
                    {
                        var x = SpawnButton("container_" + container.id, React, CanPurchaseTheObjectInThisRow, container);
                        x.Index = ++counter;
                    }

                    
                }
            }
        }

        // spawn all tools
        containerBundle = AssetBundleManager.Me.GetAllAssetNames(AssetBundleType.TOOLS);

        foreach (var v in containerBundle)
        {
            Tool tool = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.TOOLS, v).GetComponent<Tool>();
            if (tool)
            {
                if (FirstPlayTutorial.BlockShop)
                {
                    if (toolsToShowInTutorial.Contains(tool.id))
                    {
                        var x = SpawnButton("tool_" + tool.id, React, CanPurchaseTheObjectInThisRow, tool);
                        x.Index = ++counter;
                    }
                }
                else if (!toolsToIgnore.Contains(tool.id))
                {
                    var x = SpawnButton("tool_" + tool.id, React, CanPurchaseTheObjectInThisRow, tool);
                    x.Index = ++counter;
                }

                
            }
        }

        tracker.NegatePreviousSelected();
        SortButtons();
    }

    //Keeping track of what plate category and subid is in use at this moment to be able to restore the last selection
    int currentPlateCategory = -1;
    int currentPlateSubid = -1;


    /// <summary>
    /// Each checkout asset name is parsed as an integer, split into category n/100 and subid n%100;
    /// names that do not parse are skipped. For example, "235" gives category 2 and subid 35. If a
    /// row matches the remembered subid it is focused after sorting; otherwise the tracker's
    /// previous selection is negated.
    /// </summary>
    public void ShowCheckout(int category)
    {
        Clear();
        currentPlateCategory = category;

        int counter = -1;

        // Highlights the plate tab for this category before the rows are built.
        plateTabs.HighlightPlateStyleById(category);

        List<string> containerBundle = AssetBundleManager.Me.GetAllAssetNames(AssetBundleType.CHECKOUT);
        GUIBoxOfStuffButton scrollToThisRow = null;

        foreach (var v in containerBundle)
        {
            GameObject go = AssetBundleManager.Me.LoadAsset<GameObject>(AssetBundleType.CHECKOUT, v);
            Container container = go.GetComponent<Container>();
            if (container != null)
            {
                int category1235;
                if (int.TryParse(container.name, out category1235))
                {
                    int myCategory = category1235 / 100;
                    if (myCategory == currentPlateCategory)
                    {
                        int mySubid = category1235 % 100;



                        if (container)
                        {
                            var x = SpawnButton("container_" + container.id, React, CanPurchaseTheObjectInThisRow, container);
                            x.Index = ++counter;

                            if (mySubid == currentPlateSubid)
                            {
                                scrollToThisRow = x;
                            }
                        }
                    }
                }
            }
        }

        // Sorting comes first so the focused row's Index and scroll position reflect its final
        // place.
        SortButtons();

        if (scrollToThisRow != null)
        {
            StartCoroutine(FocusOnRow(scrollToThisRow));
        }
        else
        {
            tracker.NegatePreviousSelected();
        }
    }

    public void SortButtons()
    {
        SortButtons(currentSortMode);
    }

    public void SortButtons(SortMode sm)
    {
        // Any explicit sort also becomes the static default for later views.
        currentSortMode = sm;
        switch (sm)
        {
            case SortMode.Name:
                {
                    // OrderBy is stable, so ties keep their previous order. The name key is the
                    // label text shown, so name order follows the current language.
                    spawnedElements = spawnedElements.OrderBy(x => x.DisplayedName).ToList();
                    break;
                }
            case SortMode.NameDescending:
                {
                    spawnedElements = spawnedElements.OrderByDescending(x => x.DisplayedName).ToList();
                    break;
                }
            case SortMode.Price:
                {
                    spawnedElements = spawnedElements.OrderBy(x => x.DisplayedPrice).ToList();
                    break;
                }
            case SortMode.PriceDescending:
                {
                    spawnedElements = spawnedElements.OrderByDescending(x => x.DisplayedPrice).ToList();
                    break;
                }
            default:
                break;
        }

        int totalCount = spawnedElements.Count;

        // Rewrites Index to match list position and moves each row last in turn, so the layout
        // group's child order equals the list order.
        for (int i = 0; i < totalCount; i++)
        {
            spawnedElements[i].Index = i;
            spawnedElements[i].transform.SetAsLastSibling();
        }

        // Explicit up/down navigation is wired only when there are at least two rows.
        if(totalCount > 1)
        {
            for (int i = 0; i < totalCount; i++)
            {
                spawnedElements[i].Index = i;
                spawnedElements[i].transform.SetAsLastSibling();

                if(totalCount > 1) // setup element navigation
                {
                    Navigation myNavigation = spawnedElements[i].button.navigation;
                    myNavigation.mode = Navigation.Mode.Explicit;

                    int nextIndex = (i + 1) % totalCount;
                    // Since Index now equals list position, the first interactable row with a
                    // higher Index is the nearest one below. With no such row, Down stays on the
                    // same row. For example, with rows 0 to 3 and row 2 not interactable, row 1
                    // goes down to 3 and row 3 stays on itself.
                    GUIBoxOfStuffButton nextButton = spawnedElements.FirstOrDefault(x => x.Index > i && x.button.IsInteractable());   // get next button in the list to be able to move down to it
                    if(nextButton != null)
                    {
                        nextIndex = nextButton.Index % totalCount;
                    }
                    else
                    {
                        nextIndex = i;  // if no other button is found, stay on the same
                    }

                    int prevIndex = (i - 1) % totalCount;
                    // LastOrDefault over lower indices finds the nearest interactable row above,
                    // or falls back to the row itself.
                    GUIBoxOfStuffButton prevButton = spawnedElements.LastOrDefault(x => x.Index < i && x.button.IsInteractable());
                    if(prevButton != null)
                    {
                        prevIndex = prevButton.Index % totalCount;
                    }
                    else
                    {
                        prevIndex = i;  // if no other button is found, stay on the same
                    }
                    if(prevIndex < 0)
                    {
                        prevIndex += totalCount;
                    }

                    myNavigation.selectOnDown = spawnedElements[nextIndex].button;
                    myNavigation.selectOnUp = spawnedElements[prevIndex].button;

                    spawnedElements[i].button.navigation = myNavigation;
                }
            }
        }

        // After reordering, the selected row is focused again so the scroll follows its new
        // position.
        if (currentSelectedButton != null)
        {
            StartCoroutine(FocusOnRow(currentSelectedButton));
        }

        UpdateSize();
    }

    public void SetSortMode(SortMode sm)
    {
        SortButtons(sm);
    }

    public void SwitchSorting(bool isRight = true)
    {
        // The enum's declaration order gives the cycle. Stepping right from PriceDescending gives
        // index 4, past the last index 3, so it wraps to 0 (Name); stepping left from Name wraps
        // to PriceDescending.
        List<SortMode> modes = Enum.GetValues(typeof(SortMode)).OfType<SortMode>().ToList();
        int currentIndex = modes.IndexOf(currentSortMode);

        if(isRight)
        {
            currentIndex += 1;
        }
        else
        {
            currentIndex -= 1;
        }

        

        
        if (currentIndex > modes.Count - 1)
        {
            currentIndex = 0;
        }
        else if (currentIndex < 0)
        {
            currentIndex = modes.Count - 1;
        }

        SetSortMode(modes[currentIndex]);
    }

    void UpdateSize()
    {
        // Content height = rows × template minHeight + (rows − 1) × layout spacing. For example, 5
        // rows of 80 with spacing 4 give 400 + 16 = 416. The panel is resized only when that
        // differs from its current height.
        RectTransform rt = (RectTransform)contentPanel;
        float x = rt.sizeDelta.y;

        float newHeight = buttonTemplate.GetComponent<LayoutElement>().minHeight;

        int totalElementCount = spawnedElements.Count;
        float hh = spawnedElements.Count * newHeight;
        hh += (totalElementCount - 1) * rt.GetComponent<HorizontalOrVerticalLayoutGroup>().spacing;

        if (hh != x)
        {
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, hh);
        }
    }

    void UpdateVisibilities()
    {
        // The band reaches 50 scaled units past each viewport edge, so rows just outside the view
        // stay active; the strict comparisons drop rows exactly on a line.
        float topLine = viewportTop.position.y + 50 * GUIKitchen.Me.Scale;
        float bottomLine = viewportBottom.position.y - 50 * GUIKitchen.Me.Scale;
        foreach (var v in spawnedElements)
        {
            v.SetVisible(v.transform.position.y < topLine && v.transform.position.y > bottomLine);
        }
    }

    private float _predDPadValue;

    /// <summary>
    /// Optionally selects the row without toggling it and makes it the event system's selection.
    /// After one frame it sets the scrollbar from the row's position in spawnedElements, so sorting
    /// and spawning have settled before the scroll is placed.
    /// </summary>
    IEnumerator FocusOnRow(GUIBoxOfStuffButton match, bool withReaction = true)
    {
        if (withReaction)
        {
            React(match, false);
        }
        GUIKitchen.Me.eventSystem.SetSelectedGameObject(match.gameObject);
        yield return null;

        int index = spawnedElements.IndexOf(match);
        int count = spawnedElements.Count;

        this.scroll.value = PresentationUtils.GetNormalizedPositionOnListScroll(index, count);
    }
}
