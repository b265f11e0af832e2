/*
 * Drives the checkout tablet screen. It switches between the main screen, the recipe list and
 * photo mode, and forwards the chosen recipe to the checkout stand, which opens the door and
 * starts transport along the first path. It also manages a dish-analyzer button tied to
 * DishAnalyzerPerk. A click on that button opens the same recipe list, but the chosen recipe is
 * passed to the perk instead of being transported. A virtual cursor on an aiming plane handles
 * pointing, and a clock text is refreshed every game minute.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TabletGUI : MonoBehaviour
{
    public enum Mode
    {
        MainMenu,
        Recipes,
        Dishes,
        Photo,
        DishAnalyzer,
    }

    [SerializeField]
    private GraphicRaycaster raycaster;

    public GameObject mainScreen;
    public TabletGUIRecipeChoice recipeChoice;
    public RawImage photoModePreview;

    public WorldSpaceVirtualCursor virtualCursor;

    [SerializeField]
    private Button dishAnalyzerBtn;
    public Color DishAnalyzerCooldown;
    public Color DishAnalyzerActive;
    /// <summary>
    /// Set by ShowRecipes and cleared by Back, ShowRecipeChoice's no-container exit and
    /// ChooseRecipe. It decides whether ChooseRecipe hands the recipe to the perk.
    /// </summary>
    private bool DishAnalyzerPerkIsActive = false;
    private Action<Recipe> dishAnalyzerExecute;

    /// <summary>
    /// The button starts non-interactable. If the perk exists, its unlock, reset and used events
    /// toggle the button. The perk's Execute becomes the analyzer action, and the click opens the
    /// recipe list. Without the perk, the button is hidden.
    /// </summary>
    private void InitDishAnalyzer()
    {
        if (dishAnalyzerBtn == null)
        {
            return;
        }
        dishAnalyzerBtn.interactable = false;
        var perk = SkillSystem.GetPerk<DishAnalyzerPerk>();
        if (perk != null)
        {
            if (perk.IsUnlock)
            {
                ActivateButton();
            }
            else
            {
                dishAnalyzerBtn.image.color = DishAnalyzerCooldown;
                dishAnalyzerBtn.interactable = false;
            }

            perk.OnPerkUnlock += ActivateButton;
            perk.OnPerkReset += ActivateButton;
            perk.OnPerkUsed += CoolDown;
            dishAnalyzerExecute += perk.Execute;
            dishAnalyzerBtn.onClick.AddListener(ShowRecipes);
        }
        else
        {
            dishAnalyzerBtn.gameObject.SetActive(false);
            dishAnalyzerBtn.interactable = false;
        }
    }
    private void ActivateButton()
    {
        dishAnalyzerBtn.interactable = true;
        dishAnalyzerBtn.image.color = DishAnalyzerActive;
    }
    private void CoolDown()
    {
        dishAnalyzerBtn.interactable = false;
        dishAnalyzerBtn.image.color = DishAnalyzerCooldown;
    }
    public void ShowRecipes()
    {
        // ShowRecipeChoice overwrites this with Mode.Recipes on success. The analyzer state
        // therefore lives on in DishAnalyzerPerkIsActive, not in CurrentMode.
        CurrentMode = Mode.DishAnalyzer;

        Debug.Log("DishAnalyzer");
        DishAnalyzerPerkIsActive = true;
        ShowRecipeChoice();
    }

    public bool LockedOn { get; private set; }
    public Mode  CurrentMode    { get; private set; }

    [SerializeField]
    private Text timeText;

    [SerializeField]
    private GameObject battery;

    Vector2 _resolution = new Vector2(800, 540);

    public bool DoorClosingIsBlocked;

    private void Awake()
    {
        recipeChoice.parent = this;
        // Passes the cursor a fixed 800x540 resolution and a check that is true only while the
        // tablet is not locked on.
        virtualCursor.Init(raycaster, () => _resolution, () => !LockedOn);

        // The plane faces along the direction from top to topForward and passes through top. It is
        // built in Awake so that it exists before Start hands it to the tooltip.
        aimingPlane = new Plane((topForward.position - top.position).normalized, top.position);
    }

    [Header("Tooltip")]
    [SerializeField]
    private Transform top;

    [SerializeField]
    private Transform topForward;

    [SerializeField]
    private TooltipAgentWithVirtualCursor tooltip;

    Plane aimingPlane;

    private void Start()
    {
        TimeManager.Me.Register(TimeEventType.NextMinute, UpdateTime);
        UpdateTime(TimeManager.Me);

        tooltip.plane = aimingPlane;
        tooltip.virtualCursor = virtualCursor;

        InitDishAnalyzer();
    }

    private void OnDestroy()
    {
        TimeManager.Me.Unregister(TimeEventType.NextMinute, UpdateTime);
        if (dishAnalyzerBtn == null)
        {
            return;
        }
        // Unsubscribes the same handlers InitDishAnalyzer added, so a destroyed tablet is not
        // called back by the perk.
        var perk = SkillSystem.GetPerk<DishAnalyzerPerk>();
        if (perk != null)
        {
            perk.OnPerkUnlock -= ActivateButton;
            perk.OnPerkReset -= ActivateButton;
            perk.OnPerkUsed -= CoolDown;
            dishAnalyzerBtn.onClick.RemoveListener(ShowRecipes);
        }
    }

    public void ShowRecipeChoice()
    {
        // With no container on the stand, there is nothing to cook into. The analyzer flag is
        // cleared, and both the tablet and the checkout are left.
        if (CheckoutStand.Me.currentContainer == null)
        {
            DishAnalyzerPerkIsActive = false;
            CheckoutStand.Me.Tablet.Exit();
            CheckoutStand.Me.ExitCheckout(false);
            return;
        }

        battery.SetActive(false);
        mainScreen.gameObject.SetActive(false);
        recipeChoice.Show();
        CurrentMode = Mode.Recipes;
    }

    public void ShowDishChoice()
    {
        CurrentMode = Mode.Dishes;
    }

    public void ShowPhotoMode()
    {
        CurrentMode = Mode.Photo;
        photoModePreview.gameObject.SetActive(true);
        CheckoutStand.Me.StartCoroutine(CheckoutStand.Me.OpenPhotoMode());
    }

    public void Back()
    {
        mainScreen.gameObject.SetActive(true);
        photoModePreview.gameObject.SetActive(false);
        recipeChoice.Hide();
        battery.SetActive(true);
        DishAnalyzerPerkIsActive = false;
        CurrentMode = Mode.MainMenu;
    }

    public void ChooseRecipe(Recipe r)
    {
        // The container is recorded on the recipe before either branch, so the perk also sees it.
        r.finalContainer = CheckoutStand.Me.currentContainer;
        if (DishAnalyzerPerkIsActive && dishAnalyzerExecute != null)
        {
            HideCursor();
            // The analyzer path stops here: the screen stays on the list, no cost is set and
            // nothing is transported.
            dishAnalyzerExecute(r);
            DishAnalyzerPerkIsActive = false;
            return;
        }
        r.containerCost = (int)r.finalContainer.costNormal;
        Back();
        CheckoutStand.Me.Door.Open();
        // Stays set after the door opens, preventing the door from closing while the transport
        // runs.
        DoorClosingIsBlocked = true;
        CheckoutStand.Me.Transporter.StartTransport(r, CheckoutStand.Me.Transporter.paths[0]);
    }

    public void ShowCursor()
    {
        virtualCursor.Show();
    }

    public void HideCursor()
    {
        virtualCursor.Hide();
    }

    public void LockOn()
    {
        virtualCursor.ShowAtCenter();
        LockedOn = true;
    }

    public void Unlock()
    {
        virtualCursor.Hide();
        LockedOn = false;
    }

    private void UpdateTime(TimeManager tm)
    {
        timeText.text = tm.GetHourMinuteString();
    }
}
