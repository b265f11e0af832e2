/*
 * Shows the price of an item and whether the player can afford it. ShowPrice reads the price
 * through PresentationUtils, writes the label and sets the outline colours and money sprite from
 * CanAfford.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUIPriceLabel : MonoBehaviour {
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    Text costLabel;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    Image moneyIcon;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    Image currencyIcon;

    public Sprite canAffordSprite;
    public Sprite cantAffordSprite;

    public Color canAffordColor;
    public Color cantAffordColor;

    public string appendix = string.Empty;

    public float DisplayedPrice { get; private set; }
    public bool CanAfford { get; private set; }

    public void ShowPrice(object content) {
        float price = PresentationUtils.GetPrice(content);
        DisplayedPrice = price;

        // A negative price shows "-" and always counts as not affordable.
        if (price < 0) {
            costLabel.text = "-";
        }
        else {
            // "F0" rounds to a whole number, for example 12.6 becomes "13".
            costLabel.text = price.ToString("F0") + appendix;
        }

        CanAfford = price >= 0 && PresentationUtils.CanAfford(price);

        // Every Outline on the label gets the colour, not just the first one.
        this.costLabel.GetComponents<Outline>().ToList().ForEach(x => x.effectColor = CanAfford ? canAffordColor : cantAffordColor);
        if (currencyIcon != null) {
            currencyIcon.GetComponents<Outline>().ToList().ForEach(x => x.effectColor = CanAfford ? canAffordColor : cantAffordColor);
        }


        if (moneyIcon != null) {
            moneyIcon.sprite = CanAfford ? canAffordSprite : cantAffordSprite;
        }
    }
}
