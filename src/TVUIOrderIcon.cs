using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One order in the TV grid: the dish picture framed by a border whose colour follows the time
/// left, a progress bar, and an outline that marks it as a perk target. Clicking opens the recipe.
/// </summary>
public class TVUIOrderIcon : MonoBehaviour
{
    [SerializeField] private Image dishImage;
    [SerializeField] private Image border;
    [SerializeField] private Image progressFill;
    [SerializeField] private GameObject outline;
    [SerializeField] private Button button;

    [Header("Borders by share of time left")]
    [SerializeField] private Sprite borderGreen;
    [SerializeField] private Sprite borderYellow;
    [SerializeField] private Sprite borderOrange;

    /// <summary>
    /// Overtime borders; they alternate every second so a late order blinks.
    /// </summary>
    [SerializeField] private Sprite[] borderSubzero;

    /// <summary>
    /// Clock shown when a perk changed this order's time.
    /// </summary>
    public TVUIPerkTimeAnimation anim;

    public GUIContentMover contentMover;

    private TVUIOrdersChoice choice;
    private int lastWholeSeconds = int.MaxValue;

    public Recipe recipe { get; private set; }

    private void Awake()
    {
        if (button != null)
        {
            button.onClick.AddListener(Click);
        }
        if (outline != null)
        {
            outline.SetActive(false);
        }
    }

    public void SetData(Recipe recipe, TVUIOrdersChoice choice)
    {
        this.recipe = recipe;
        this.choice = choice;

        if (dishImage != null)
        {
            dishImage.sprite = recipe.image;
            dishImage.enabled = recipe.image != null;
        }

        float progress = Progress;
        SetBordersByProgress(progress);
        SetProgress(progress);
    }

    public void Click()
    {
        if (choice != null && recipe != null)
        {
            choice.ReactToClick(this);
        }
    }

    /// <summary>
    /// Share of time left: 1 at the start, 0 at the deadline, below 0 in overtime.
    /// </summary>
    private float Progress
    {
        get
        {
            if (recipe == null || recipe.estimatedTime <= 0f)
            {
                return 0f;
            }
            return (recipe.estimatedTime - recipe.currentTime) / recipe.estimatedTime;
        }
    }

    /// <summary>
    /// Same bands as the recipe panel's ribbon: above 0.5 green, above 0.2 yellow, above 0 orange,
    /// otherwise overtime.
    /// </summary>
    public void SetBordersByProgress(float progress)
    {
        if (border == null)
        {
            return;
        }

        if (progress > 0.5f)
        {
            border.sprite = borderGreen;
        }
        else if (progress > 0.2f)
        {
            border.sprite = borderYellow;
        }
        else if (progress > 0f)
        {
            border.sprite = borderOrange;
        }
        else if (recipe != null)
        {
            UpdateSubzeroSprite(recipe.RemainingTime);
        }
    }

    public void SetProgress(float progress)
    {
        if (progressFill != null)
        {
            progressFill.fillAmount = Mathf.Clamp01(progress);
        }
    }

    /// <summary>
    /// Picks the overtime border for the seconds past the deadline.
    /// </summary>
    public void UpdateSubzeroSprite(float remainingTime)
    {
        if (border == null || borderSubzero == null || borderSubzero.Length == 0)
        {
            return;
        }

        int seconds = Mathf.FloorToInt(Mathf.Abs(remainingTime));
        border.sprite = borderSubzero[seconds % borderSubzero.Length];
    }

    public void TriggerOutline(bool on)
    {
        if (outline != null)
        {
            outline.SetActive(on);
        }
    }

    /// <summary>
    /// Keeps the icon in step with the order's clock; the border changes at most once per second.
    /// </summary>
    private void Update()
    {
        if (recipe == null)
        {
            return;
        }

        float progress = Progress;
        SetProgress(progress);

        int wholeSeconds = (int)recipe.RemainingTime;
        if (wholeSeconds != lastWholeSeconds)
        {
            lastWholeSeconds = wholeSeconds;
            SetBordersByProgress(progress);
        }
    }
}
