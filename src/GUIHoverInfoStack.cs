/*
 * Shows a hover panel for a Stack. Show activates the object, stores the stack, and fills in the
 * price and the localized header text. It also sets an icon taken from the container template and,
 * for product stacks, a mass line. Update hides the panel on any frame where HoveredStack is null,
 * so setting that field to null is enough to close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIHoverInfoStack : MonoBehaviour
{
	[Header("Content info management")]
	[ReadOnly]
	public Stack HoveredStack;

	[SerializeField]
	private Text headerText;

	[SerializeField]
	private Image headerIcon;

	[SerializeField]
	private GUIPriceLabel price;

	[SerializeField]
	private GameObject productBackground;

	[SerializeField]
	private Text productMassText;

	public bool IsShown => base.gameObject.activeSelf;

	private void Update()
	{
		if (HoveredStack == null)
		{
			Hide();
		}
	}

	public void Show(Stack stack)
	{
		base.gameObject.SetActive(value: true);
		HoveredStack = stack;
		price.ShowPrice(stack);
		(headerText as AutoLocalizedText).StringID = "container_" + stack.idToCreate;
		(headerText as AutoLocalizedText).Reload(string.Empty);
		// Any exception while fetching the template or its icon is caught and the icon is
		// disabled, so a stack whose template lookup fails still shows its panel.
		try
		{
			headerIcon.enabled = true;
			PresentationUtils.GetIcon(LanleTix.Singleton<StandsManager>.Me.GetContainerTemplate(stack.idToCreate, false).GetComponent<Container>(), out var icon, out var secondaryIcon);
			headerIcon.sprite = icon;
		}
		catch
		{
			headerIcon.enabled = false;
		}
		// The mass line appears only for product stacks and is read from the product group's
		// quantity stat.
		if (stack.type == Stack.StackType.Product)
		{
			productBackground.SetActive(value: true);
			ProductGroup productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(stack.idToCreate);
			if (productGroup.fluid || productGroup.spice)
			{
				productMassText.text = PresentationUtils.GetProductCountString(productGroup, productGroup.stats.quantity, string.Empty);
			}
			else
			{
				productMassText.text = PresentationUtils.GetProductCountString(productGroup, productGroup.stats.quantity, string.Empty);
			}
		}
		else
		{
			productBackground.SetActive(value: false);
		}
	}

	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: false);
		}
	}
}
