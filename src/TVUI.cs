using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Screen of a kitchen TV: the grid of pending orders and the recipe panel of a picked order.
/// Every registered TV shows the same orders; the static calls reach all of them.
/// </summary>
public class TVUI : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Sprites shared by the TV's panels.
    /// </summary>
    [Serializable]
    public class SpritesBase
    {
        /// <summary>
        /// Timer ribbons by share of time left: green above half, yellow, orange, subzero in
        /// overtime.
        /// </summary>
        [Serializable]
        public class RibbonsBase
        {
            public Sprite green;
            public Sprite yellow;
            public Sprite orange;
            public Sprite subzero;
        }

        public RibbonsBase recipeRibbons = new RibbonsBase();
    }

    private static readonly List<TVUI> registered = new List<TVUI>();

    /// <summary>
    /// Last value given to ToggleOptionToSkipTime, applied to TVs that register later.
    /// </summary>
    private static bool skipTimeAvailable;

    [SerializeField]
    private TVUIOrdersChoice ordersChoice;

    [SerializeField]
    private TVUIRecipeInfo recipeInfo;

    [SerializeField]
    private GameObject skipTimeButton;

    [SerializeField]
    private SpritesBase sprites = new SpritesBase();

    /// <summary>
    /// Orders this TV shows, so one that registered late is not asked to remove an order it never
    /// got.
    /// </summary>
    private readonly List<Recipe> shownOrders = new List<Recipe>();

    private bool started;
    private bool cursorOver;
    private bool showingRecipeInfo;

    public SpritesBase Sprites => sprites;

    public static bool CursorIsOverAnyTV
    {
        get
        {
            foreach (TVUI tv in registered)
            {
                if (tv != null && tv.cursorOver && tv.isActiveAndEnabled)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static bool ShowingRecipeInfoInAnyTV
    {
        get
        {
            foreach (TVUI tv in registered)
            {
                if (tv != null && tv.showingRecipeInfo && tv.isActiveAndEnabled)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public static void RegisterUI(TVUI ui)
    {
        if (ui == null)
        {
            return;
        }

        if (!registered.Contains(ui))
        {
            registered.Add(ui);
        }
        ui.SyncOrders();
    }

    public static void UnregisterUI(TVUI ui)
    {
        registered.Remove(ui);
    }

    public static void CreateOrder(Recipe recipe)
    {
        foreach (TVUI tv in registered.ToArray())
        {
            if (tv != null)
            {
                tv.AddOrder(recipe);
            }
        }
    }

    public static void RemoveOrder(Recipe recipe)
    {
        foreach (TVUI tv in registered.ToArray())
        {
            if (tv != null)
            {
                tv.DropOrder(recipe);
            }
        }
    }

    public static void ToggleOptionToSkipTime(bool available)
    {
        skipTimeAvailable = available;
        foreach (TVUI tv in registered)
        {
            if (tv != null)
            {
                tv.ApplySkipTimeOption();
            }
        }
    }

    private void Awake()
    {
        if (!registered.Contains(this))
        {
            registered.Add(this);
        }
    }

    private void Start()
    {
        started = true;
        ShowGrid();
        ApplySkipTimeOption();
        SyncOrders();
    }

    private void OnDestroy()
    {
        registered.Remove(this);
    }

    private void OnDisable()
    {
        cursorOver = false;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        cursorOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        cursorOver = false;
    }

    public void ShowRecipeInfo(Recipe recipe)
    {
        if (recipe == null || recipeInfo == null)
        {
            return;
        }

        showingRecipeInfo = true;
        if (ordersChoice != null)
        {
            ordersChoice.gameObject.SetActive(false);
        }
        recipeInfo.gameObject.SetActive(true);
        recipeInfo.SetData(recipe);
    }

    public void ShowGrid()
    {
        showingRecipeInfo = false;
        if (recipeInfo != null)
        {
            recipeInfo.gameObject.SetActive(false);
        }
        if (ordersChoice != null)
        {
            ordersChoice.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Button on the TV: jumps to the next phase of the day while skipping is allowed.
    /// </summary>
    public void SkipTime()
    {
        if (skipTimeAvailable && TimeManager.Me != null)
        {
            TimeManager.Me.SkipToNextDayPhase();
        }
    }

    private void AddOrder(Recipe recipe)
    {
        if (!started || recipe == null || shownOrders.Contains(recipe) || ordersChoice == null)
        {
            return;
        }

        shownOrders.Add(recipe);
        ordersChoice.CreateOrder(recipe);
    }

    private void DropOrder(Recipe recipe)
    {
        if (!shownOrders.Remove(recipe))
        {
            return;
        }

        ordersChoice.RemoveOrder(recipe);
        // The recipe panel of a finished order goes back to the grid.
        if (showingRecipeInfo && recipeInfo != null && recipeInfo.Recipe == recipe)
        {
            ShowGrid();
        }
    }

    /// <summary>
    /// Adds the running orders this TV does not show yet, e.g. after it was spawned or repaired.
    /// </summary>
    private void SyncOrders()
    {
        if (!started || RecipesManager.Me == null)
        {
            return;
        }

        foreach (Recipe recipe in RecipesManager.Me.currentRecipes)
        {
            AddOrder(recipe);
        }
    }

    private void ApplySkipTimeOption()
    {
        if (skipTimeButton != null && skipTimeButton.activeSelf != skipTimeAvailable)
        {
            skipTimeButton.SetActive(skipTimeAvailable);
        }
    }
}
