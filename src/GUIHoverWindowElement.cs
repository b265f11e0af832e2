/*
 * One product row used by the product and container hover windows. Fill binds a ProductGroup and
 * activates the row; Update then calls Refresh every frame, which rewrites the localized name, the
 * count text, the icon and the thermal bars. Thermal goodness comes from ProductParts when any are
 * set, else from Mixture. IsFree is simply the inverse of the GameObject's active state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single element in hover window used on product and container hover windows (with icon and thermal slider)
/// </summary>
public class GUIHoverWindowElement : MonoBehaviour
{
    public int productID { get; private set; }

    private ProductGroup group;
    public List<ProductPart> ProductParts { get; set; }
    public ProductPartStats Mixture { get; set; }

    public Text productName;
    public Text productCount;
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image greenFill;
    [SerializeField]
    private Image redFill;
    [SerializeField]
    private Image thermalRim;
    public GameObject thermalSlider;
    public Color greenColor;
    public Color redColor;
    public bool cutText;

    [Range(8, 25)]
    public int cutTextAfterChars;

    public bool IsFree
    {
        get
        {
            return !gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(!value);
        }
    }

    public bool AutoUpdateSize
    {
        set
        {
            myContentFitter.enabled = value;
        }
    }

    public float BarWidth
    {
        get
        {
            return myContentFitter.GetComponent<RectTransform>().sizeDelta.x;
        }
    }

    public float Count { get; set; }

    [SerializeField]
    private ContentSizeFitter myContentFitter;

    void Awake()
    {
        Count = 0f;
    }

    void Update()
    {
        Refresh();
    }

    public void Fill(ProductGroup p)
    {
        IsFree = false;
        group = p;
        productID = p.id;
        Refresh();
    }

    /// <summary>
    /// With parts, returns the mass-weighted average of each part's goodness summed over every
    /// GoodnesType: masses 1 and 3 with sums 60 and 100 give (60 + 300) / 4 = 90. Without parts it
    /// falls back to Mixture, else to 0.
    /// </summary>
    public float GetThermalGoodness()
    {
        if (ProductParts == null)
        {
            if (Mixture != null)
                return GetMixtureThermalGoodness();
            return 0f;
        }

        if (ProductParts.Count() == 0)
        {
            if (Mixture != null)
                return GetMixtureThermalGoodness();
            return 0f;
        }
        float sum = 0f;
        float massSum = 0f;

        foreach (var part in ProductParts)
        {
            var mass = part.GetMass();
            foreach (GoodnesType tempGood in System.Enum.GetValues(typeof(GoodnesType)))
            {
                sum += part.stats.thermalGoodness.GetAverageVisualValue(tempGood) * mass;
            }
            massSum += mass;
        }

        sum /= massSum;
        return sum;
    }

    /// <summary>
    /// Unlike the parts path, the Mixture sum is neither weighted nor averaged.
    /// </summary>
    private float GetMixtureThermalGoodness()
    {
        float sum = 0f;
        foreach (GoodnesType tempGood in System.Enum.GetValues(typeof(GoodnesType)))
        {
            sum += Mixture.thermalGoodness.GetAverageVisualValue(tempGood);
        }
        return sum;
    }

    public void UpdateThermal()
    {
        float thermalGoodness = GetThermalGoodness();
        // Goodness up to 100 fills the green bar and any excess fills the red bar: 80 gives green
        // 0.8, red 0 and a green rim, while 150 gives green 1, red 0.5 and a red rim.
        float greenPart = Mathf.Clamp(thermalGoodness, 0f, 100f) * 0.01f;
        float redPart = Mathf.Clamp(thermalGoodness - 100f, 0f, 100f) * 0.01f;

        greenFill.fillAmount = greenPart;
        redFill.fillAmount = redPart;

        if (redPart > 0f)
            thermalRim.color = redColor;
        else
            thermalRim.color = greenColor;
    }

    public void Refresh()
    {
        if(group != null)
        {
            productName.gameObject.SetActive(true);

            productName.text = Localization.Get("product_" + productID);

            // Long names keep cutTextAfterChars - 4 characters plus an ellipsis: with 12, a
            // 15-character name becomes 8 characters and the ellipsis, 11 in all.
            if (productName.text.Length >= cutTextAfterChars && cutText)
            {
                string cutString = productName.text.Substring(0, cutTextAfterChars - 4);
                cutString += "...";
                productName.text = cutString;
            }

            // Fluid and spice counts are rounded up, so 2.3 shows as 3; other groups pass Count
            // unrounded.
            if (group.fluid || group.spice)
                //don't cut fluids or spices, looks stupid, idk, ewh, ugh, bleh
            {
                productCount.text = PresentationUtils.GetProductCountString(group, Mathf.Ceil(Count));
            }
            else
            {
                productCount.text = PresentationUtils.GetProductCountString(group, Count);
            }

            // Spices have no thermal slider and get a gray rim instead.
            thermalSlider.SetActive(!group.spice);
            
            if (icon)
            {
                icon.sprite = group.icon;
                icon.enabled = icon.sprite != null;
            }
            
            if (!group.spice)
            {
                UpdateThermal();
            }
            else
            {
                thermalRim.color = Color.gray;
            }
        }
        else
        {
            // Rows not yet filled show only a gray rim.
            thermalRim.color = Color.gray;
        }
    }

    public void SetContentWidth(float width)
    {
        // The fitter is switched off first so it cannot resize the bar back; setting
        // AutoUpdateSize to true hands control back to it.
        AutoUpdateSize = false;
        RectTransform rtransform = myContentFitter.transform as RectTransform;
        rtransform.sizeDelta = new Vector2(width, rtransform.sizeDelta.y);
    }
}
