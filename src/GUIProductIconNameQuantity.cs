/*
 * Fills a row with a product group's localized name, its quantity rounded to a whole number, and
 * its background icon sprite. The image is disabled when no sprite is returned.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIProductIconNameQuantity : MonoBehaviour
{
    public Text nameText;
    public Text quantityText;
    public Image iconImage;
    public Transform additionalObjects;

    public void SetData(ProductGroup group, float quantity)
    {
        nameText.text = Localization.Get("product_" + group.id);
        // A quantity of 2.6 displays as 3.
        quantityText.text = PresentationUtils.GetProductCountString(group,Mathf.RoundToInt(quantity));

        PresentationUtils.GetIcon(group,out Sprite spriteBG, out Sprite iconSprite);

        iconImage.sprite = spriteBG;
        iconImage.enabled = iconImage.sprite != null;
    }
}
