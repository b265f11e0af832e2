/*
 * Renders the hover header for a product: icon, outline, name colour, two fill bars and a burnt
 * overlay, all set by SetHeat. While a part is tracked, Update recomputes heat every frame. With
 * no other parts the heat is the part's own summarized heat; with other parts it is a
 * mass-weighted mean over them all. Each frame it then eases the overlay alpha toward the target
 * that SetHeat chose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIHoverProductHeader : MonoBehaviour
{
	public TMPPack tmpName;

	public Image productIcon;

	public Image separator;

	public Image nameBackground;

	public Image backgroundRim;

	public Image burntBackground;

	[SerializeField]
	private Image greenBar;

	[SerializeField]
	private Image redBar;

	public Color greenLow;

	public Color greenHigh;

	public Color redLow;

	public Color redHigh;

	private ProductPart trackedProductPart;

	private List<ProductPart> otherTracked = new List<ProductPart>();

	private float burntBackgroundAlpha;

	private void Start()
	{
	}

	private void OnEnable()
	{
		burntBackground.gameObject.SetActive(value: false);
	}

	private void Update()
	{
		if (trackedProductPart)
		{
			if (otherTracked == null)
			{
				SetHeat(trackedProductPart.GetSummarizedHeat());
			}
			else
			{
				// Mass-weighted mean: mass 1 at heat 50 and mass 3 at heat 150 give (50 + 450) / 4
				// = 125; with zero total mass the sum is left undivided.
				float totalMass = trackedProductPart.GetMass();
				float weightedHeat = trackedProductPart.GetSummarizedHeat() * totalMass;
				foreach (ProductPart item in otherTracked)
				{
					if (!(item == null) && item != trackedProductPart)
					{
						float mass = item.GetMass();
						totalMass += mass;
						weightedHeat += item.GetSummarizedHeat() * mass;
					}
				}
				if (totalMass > 0f)
				{
					weightedHeat /= totalMass;
				}
				SetHeat(weightedHeat);
			}
		}
		Color color = burntBackground.color;
		// Alpha closes 30% of the remaining gap each frame, so the overlay fades rather than
		// jumps.
		color.a = Mathf.Lerp(color.a, burntBackgroundAlpha, 0.3f);
		burntBackground.color = color;
	}

	public void SetTrackedProductPart(ProductPart pp, List<ProductPart> others = null)
	{
		trackedProductPart = pp;
		otherTracked = others;
	}

	public void SetIcon(Sprite s)
	{
		if (s != null)
		{
			productIcon.gameObject.SetActive(value: true);
			productIcon.sprite = s;
		}
		else
		{
			productIcon.gameObject.SetActive(value: false);
		}
	}

	public void SetContour(bool visible)
	{
		Outline[] components = productIcon.GetComponents<Outline>();
		foreach (Outline outline in components)
		{
			outline.enabled = visible;
		}
	}

	public void SetHeat(float heat)
	{
		// Heat above 0.01 swaps the separator for the name background and turns the name white
		// instead of dark grey.
		bool isHeated = heat > 0.01f;
		separator.gameObject.SetActive(!isHeated);
		nameBackground.gameObject.SetActive(isHeated);
		tmpName.SetColor((!isHeated) ? new Color(0.2f, 0.2f, 0.2f) : Color.white);
		// Both bars use heat × 0.01, and Unity clamps fillAmount to 0–1; heat 150 fills green
		// fully and red halfway.
		float barFill = heat * 0.01f;
		greenBar.fillAmount = barFill;
		redBar.fillAmount = barFill - 1f;
		// Above 199 the overlay targets full opacity and returns before the rim colour is updated.
		if (heat > 199f)
		{
			if (!burntBackground.gameObject.activeSelf)
			{
				burntBackground.gameObject.SetActive(value: true);
				burntBackground.color = Color.white;
			}
			burntBackgroundAlpha = 1f;
			return;
		}
		backgroundRim.color = GetRimColor(heat);
		// Below 180 the overlay is hidden. From 180 to 199 it starts transparent and its alpha
		// target pulses once per second of unscaled time.
		if (heat < 180f)
		{
			if (burntBackground.gameObject.activeSelf)
			{
				burntBackground.gameObject.SetActive(value: false);
			}
			return;
		}
		if (!burntBackground.gameObject.activeSelf)
		{
			burntBackground.gameObject.SetActive(value: true);
			burntBackground.color = new Color(1f, 1f, 1f, 0f);
		}
		burntBackgroundAlpha = 0.2f + Mathf.Sin(Time.unscaledTime * Mathf.PI * 2f) * 0.4f;
	}

	/// <summary>
	/// Only two colours are used: greenLow below 100 and redLow from 100 up.
	/// </summary>
	private Color GetRimColor(float heat)
	{
		if (heat < 100f)
		{
			return greenLow;
		}
		return redLow;
	}
}
