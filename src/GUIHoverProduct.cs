/*
 * Drives the product hover panel for three cases: a whole Product, a single ProductPart, or a part
 * with other parts summed into one view. Each part overload first resets the panel through
 * ShowProduct(null), then sets the header, thermal widget, quantity text and spice rows.
 * ShowSpices instantiates rows into spawnedSpices, and ClearSpices destroys them before every
 * rebuild and on Hide. Update toggles the extended spice view from the Sort key or a fresh
 * DPad-down press and caps the content height. It hides the panel once neither HoveredProduct nor
 * HoveredPart is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GUIHoverProduct : MonoBehaviour
{
	/// <summary>
	/// One merged spice entry, keyed by product ID, whose quantity is summed across all parts.
	/// </summary>
	public class SpicePart
	{
		public int spiceId;

		public float quantity;
	}

	public GameObject stateBlock;

	public GameObject spiceBlock;

	public GameObject expandArrow;

	public GameObject condenseArrow;

	public GUIHoverProductHeader header;

	public GUIHoverProductThermalState thermal;

	public GUIPriceLabel price;

	public Transform spiceList;

	public Transform spiceGrid;

	public GUIProductIconNameQuantity spiceTemplate;

	public RectTransform spicesContentTransform;

	public LayoutElement contentLayout;

	[SerializeField]
	private float maxSpiceContentHeight = 191f;

	[SerializeField]
	private Scrollbar spiceScrollbar;

	[SerializeField]
	private CanvasGroup scrollCanvas;

	[SerializeField]
	private Text quantityText;

	[SerializeField]
	private GameObject quantityInShopBlock;

	[SerializeField]
	private Text quantityInShopText;

	private bool _extendedSpiceView;

	/// <summary>
	/// Other parts merged with the hovered part. It is null for a single part or a whole product,
	/// and that null selects the single-part spice path.
	/// </summary>
	private List<ProductPart> _hoveredOthers;

	/// <summary>
	/// DPad-down state from the previous frame, so holding the pad toggles the view once per press
	/// rather than every frame.
	/// </summary>
	private bool _dpadDownHeld;

	/// <summary>
	/// Spice rows owned by this panel; ClearSpices destroys every entry.
	/// </summary>
	private List<GUIProductIconNameQuantity> spawnedSpices = new List<GUIProductIconNameQuantity>();

	public ProductPart HoveredPart { get; private set; }

	public Product HoveredProduct { get; private set; }

	public int SpiceCount => spawnedSpices.Count;

	/// <summary>
	/// Setting the flag rebuilds the spice rows at once for the hovered part, through the merged
	/// overload when other parts were given; with no hovered part only the flag changes.
	/// </summary>
	public bool ExtendedSpiceView
	{
		get
		{
			return _extendedSpiceView;
		}
		set
		{
			_extendedSpiceView = value;
			if (HoveredPart != null)
			{
				if (_hoveredOthers != null)
				{
					ShowSpices(HoveredPart, _hoveredOthers);
				}
				else
				{
					ShowSpices(HoveredPart);
				}
			}
		}
	}

	public bool IsShown => base.gameObject.activeSelf;

	/// <summary>
	/// Shared blocks are hidden first so a null product leaves a blank panel. HoveredPart and
	/// _hoveredOthers are cleared at the end, so the part overloads must set their own state after
	/// calling this.
	/// </summary>
	public void ShowProduct(Product product)
	{
		base.gameObject.SetActive(value: true);
		stateBlock.SetActive(value: false);
		price.gameObject.SetActive(value: false);
		quantityInShopBlock.SetActive(value: false);
		if (product)
		{
			header.tmpName.SetTextID("product_" + product.ID);
			thermal.SetTrackedProductPart(null);
			if (product.group)
			{
				// Price and stock lines appear only for products with a template that are not an
				// InfiniteFluidProduct.
				if (product.Template && !(product is InfiniteFluidProduct))
				{
					price.gameObject.SetActive(value: true);
					quantityInShopBlock.SetActive(value: true);
					price.ShowPrice(product.group);
					quantityInShopText.text = PresentationUtils.GetProductCountString(product, " ");
				}
				header.SetIcon(product.group.icon);
				// Spice and fluid groups show the stock line even without a template.
				if (product.group.spice || product.group.fluid)
				{
					quantityInShopBlock.SetActive(value: true);
					quantityInShopText.text = PresentationUtils.GetProductCountString(product, " ");
				}
				header.SetContour(!product.group.fluid);
			}
			else
			{
				header.SetIcon(null);
			}
			header.SetHeat(0f);
			quantityText.text = PresentationUtils.GetProductCountString(product, "\n");
		}
		spiceBlock.SetActive(value: false);
		HoveredPart = null;
		HoveredProduct = product;
		_hoveredOthers = null;
	}

	public void Show(ProductPart pp)
	{
		// ShowProduct(null) hides the price, stock and spice blocks and clears the hover fields
		// before this overload fills them again.
		ShowProduct(null);
		stateBlock.SetActive(value: true);
		header.tmpName.SetTextID("product_" + pp.stats.productID);
		thermal.SetTrackedProductPart(pp);
		HoveredPart = pp;
		HoveredProduct = null;
		ProductGroup productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pp.stats.productID);
		if (productGroup)
		{
			header.SetIcon(productGroup.icon);
			header.SetContour(!productGroup.fluid);
		}
		else
		{
			header.SetIcon(null);
		}
		header.SetTrackedProductPart(pp);
		quantityText.text = PresentationUtils.GetProductCountString(productGroup, pp.GetMass(), "\n");
		ShowSpices(pp);
	}

	public void Show(ProductPart pp, List<ProductPart> others)
	{
		ShowProduct(null);
		header.tmpName.SetTextID("product_" + pp.stats.productID);
		thermal.SetTrackedProductPart(pp, others);
		HoveredPart = pp;
		_hoveredOthers = others;
		HoveredProduct = null;
		// pp is counted once, plus each other non-null part that is not pp; for example pp of mass
		// 2 with others {pp, a part of mass 3, null} gives 5.
		float totalMass = pp.GetMass();
		foreach (ProductPart other in others)
		{
			if (other != null && other != pp)
			{
				totalMass += other.GetMass();
			}
		}
		ProductGroup productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pp.stats.productID);
		if (productGroup)
		{
			header.SetIcon(productGroup.icon);
			header.SetContour(!productGroup.fluid);
		}
		else
		{
			header.SetIcon(null);
		}
		header.SetTrackedProductPart(pp, others);
		stateBlock.SetActive(value: true);
		quantityText.text = PresentationUtils.GetProductCountString(LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(pp.stats.productID), totalMass, "\n");
		ShowSpices(pp, others);
	}

	private void ShowSpices(ProductPart pp)
	{
		// Each virtual part stat becomes a group and quantity pair, and the spice block is shown
		// only when at least one exists.
		List<ProductGroupQuantityPair<ProductGroup, float>> list = (from x in pp.virtualProductPartStats
			select new ProductGroupQuantityPair<ProductGroup, float>(LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(x.productID), x.quantity)).ToList();
		bool hasSpices = list.Count > 0;
		spiceBlock.SetActive(hasSpices);
		Transform transform = spiceList;
		ClearSpices();
		if (hasSpices)
		{
			spiceList.gameObject.SetActive(value: true);
			spiceGrid.gameObject.SetActive(value: false);
			condenseArrow.SetActive(value: false);
			// Both arrows stay hidden for a single part; only the merged view shows them.
			expandArrow.SetActive(value: false);
			for (int i = 0; i < list.Count; i++)
			{
				GUIProductIconNameQuantity gUIProductIconNameQuantity = Object.Instantiate(spiceTemplate, transform);
				gUIProductIconNameQuantity.SetData(list[i].group, list[i].quantity);
				// The extra objects show on every row except each third row and the last, and on
				// no row in extended view; with five rows, indices 0, 1 and 3 show them.
				gUIProductIconNameQuantity.additionalObjects.gameObject.SetActive(!ExtendedSpiceView && i % 3 != 2 && i != list.Count - 1);
				spawnedSpices.Add(gUIProductIconNameQuantity);
			}
		}
		// The scroll group is made transparent and passed to a coroutine that shows it again after
		// two frames.
		scrollCanvas.alpha = 0f;
		StartCoroutine(PresentationUtils.ShowGroupAfterFrames(scrollCanvas, 2));
	}

	private void ShowSpices(ProductPart pp, List<ProductPart> others)
	{
		// pp's spices are copied into new SpicePart objects, and the merge below adds other parts'
		// quantities into these copies.
		List<SpicePart> spices = (from x in pp.virtualProductPartStats
			select new SpicePart
			{
				spiceId = x.productID,
				quantity = x.quantity
			}).ToList();
		foreach (ProductPart other in others)
		{
			if (other == null || other == pp)
			{
				continue;
			}
			List<SpicePart> otherSpices = (from x in other.virtualProductPartStats
				select new SpicePart
				{
					spiceId = x.productID,
					quantity = x.quantity
				}).ToList();
			// A matching ID adds to the first entry with that ID, and a new ID is appended, so
			// order follows first appearance; pp {A:1} with another part {A:2, B:1} gives {A:3,
			// B:1}.
			foreach (SpicePart sp in otherSpices)
			{
				if (spices.Any((SpicePart x) => x.spiceId == sp.spiceId))
				{
					spices.Where((SpicePart x) => x.spiceId == sp.spiceId).FirstOrDefault().quantity += sp.quantity;
				}
				else
				{
					spices.Add(sp);
				}
			}
		}
		bool hasSpices = spices.Count > 0;
		spiceBlock.SetActive(hasSpices);
		Transform transform = spiceList;
		ClearSpices();
		if (hasSpices)
		{
			spiceList.gameObject.SetActive(value: true);
			spiceGrid.gameObject.SetActive(value: false);
			// Only the arrow that points to the other view state is shown.
			condenseArrow.SetActive(ExtendedSpiceView);
			expandArrow.SetActive(!ExtendedSpiceView);
			for (int i = 0; i < spices.Count; i++)
			{
				GUIProductIconNameQuantity gUIProductIconNameQuantity = Object.Instantiate(spiceTemplate, transform);
				gUIProductIconNameQuantity.SetData(LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(spices[i].spiceId), spices[i].quantity);
				gUIProductIconNameQuantity.additionalObjects.gameObject.SetActive(!ExtendedSpiceView && i % 3 != 2 && i != spices.Count - 1);
				spawnedSpices.Add(gUIProductIconNameQuantity);
			}
		}
		scrollCanvas.alpha = 0f;
		StartCoroutine(PresentationUtils.ShowGroupAfterFrames(scrollCanvas, 2));
	}

	private void ClearSpices()
	{
		foreach (GUIProductIconNameQuantity spawnedSpice in spawnedSpices)
		{
			Object.Destroy(spawnedSpice.gameObject);
		}
		spawnedSpices.Clear();
	}

	private void Update()
	{
		// A vertical DPad axis below zero counts as held down.
		bool dpadDown = JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK) < 0f;
		if (JoyfulInput.GetButtonDown("Sort", InputLibraryType.KEYBOARD) || (dpadDown && !_dpadDownHeld))
		{
			ExtendedSpiceView = !ExtendedSpiceView;
		}
		_dpadDownHeld = dpadDown;
		// The layout height follows the spice content up to maxSpiceContentHeight; with the
		// default of 191, content 250 high yields 191 and content 120 high yields 120.
		contentLayout.preferredHeight = Mathf.Clamp(spicesContentTransform.sizeDelta.y, 0f, maxSpiceContentHeight);
		if (spiceScrollbar.isActiveAndEnabled)
		{
			FakeCanvasPointer.ControlVerticalScroll(spiceScrollbar);
		}
		if (HoveredProduct == null && HoveredPart == null)
		{
			Hide();
		}
	}

	/// <summary>
	/// Does nothing if the panel is already inactive. Otherwise it also releases the parts tracked
	/// by the header and thermal widgets and destroys the spice rows.
	/// </summary>
	public void Hide()
	{
		if (base.gameObject.activeSelf)
		{
			base.gameObject.SetActive(value: false);
			header.SetTrackedProductPart(null);
			thermal.SetTrackedProductPart(null);
			ClearSpices();
		}
	}
}
