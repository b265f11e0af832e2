/*
 * Colours the temperature swatch and goodness icons of the hover panel for a tracked part, alone
 * or with other parts. SetTrackedProductPart stores the parts and applies an immediate colour from
 * the temperature range. Update then recolours the swatch from a blended temperature every frame
 * and refreshes the goodness icons. lastTemperature is resampled at most every three seconds, so
 * the direction of change is judged over that window. OnDisable hides every goodness icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUIHoverProductThermalState : MonoBehaviour
{
	public Image productTemperatureImage;

	private ProductPart tracked;

	private List<ProductPart> otherTracked = new List<ProductPart>();

	/// <summary>
	/// The tracked part's temperature at the last sample; comparing it with the current value picks
	/// the range the colour moves toward.
	/// </summary>
	private float lastTemperature;

	[SerializeField]
	private Color[] temperatureColors;

	[SerializeField]
	private Color[] goodnessColors;

	[SerializeField]
	private List<GoodnesType> goodnessOrder;

	[SerializeField]
	private List<Image> iconsOrder;

	private float lastTemperatureUpdateTime;

	private void Update()
	{
		if (tracked)
		{
			UpdateTemperature(tracked, otherTracked);
			GoodnessesUpdate();
			if (Time.unscaledTime - lastTemperatureUpdateTime > 3f)
			{
				lastTemperatureUpdateTime = Time.unscaledTime;
				lastTemperature = tracked.Temperature;
			}
		}
	}

	public void SetTrackedProductPart(ProductPart pp, List<ProductPart> others = null)
	{
		tracked = pp;
		otherTracked = others;
		if (tracked)
		{
			if (others == null)
			{
				SetTemperature(pp);
				lastTemperature = pp.Temperature;
			}
			else
			{
				// The initial colour uses a plain average over pp and the other non-null parts
				// that are not pp, whereas Update weights by mass; 20 and 80 give 50 here whatever
				// the masses.
				float temperature = pp.Temperature;
				int count = 1;
				foreach (ProductPart other in others)
				{
					if (other == null || other == pp)
					{
						continue;
					}
					temperature += other.Temperature;
					count++;
				}
				temperature /= count;
				SetTemperatureRange(ProductPart.GetTemperatureRange(temperature));
			}
		}
		else
		{
			productTemperatureImage.color = Color.grey;
		}
	}

	private void UpdateTemperature(ProductPart pp, List<ProductPart> others = null)
	{
		float temperature = 0f;
		if (others == null)
		{
			temperature = pp.Temperature;
		}
		else
		{
			float totalMass = pp.GetMass();
			float weightedTemperature = pp.Temperature * totalMass;
			foreach (ProductPart other in others)
			{
				if (other == null || other == pp)
				{
					continue;
				}
				float mass = other.GetMass();
				totalMass += mass;
				weightedTemperature += other.Temperature * mass;
			}
			if (totalMass > 0f)
			{
				weightedTemperature /= totalMass;
			}
			temperature = weightedTemperature;
		}
		int currentRange = (int)ProductPart.GetTemperatureRange(temperature);
		float fuzzyTemperatureRange = PresentationUtils.GetFuzzyTemperatureRange(temperature);
		int lowerRange = Mathf.FloorToInt(fuzzyTemperatureRange);
		int upperRange = Mathf.CeilToInt(fuzzyTemperatureRange);
		int nearestRange = Mathf.RoundToInt(fuzzyTemperatureRange);
		int targetRange = -1;
		// The upper neighbour range is the target when pp has warmed since the last sample, the
		// lower when it has cooled, otherwise the current range; only pp's own temperature is
		// compared, even when other parts are merged.
		targetRange = ((!(pp.Temperature - lastTemperature > 0f)) ? ((!(pp.Temperature - lastTemperature < 0f)) ? currentRange : lowerRange) : upperRange);
		// With a fuzzy value of 2.25, the fraction is 0.25 and the spread is 0.25 × 0.7 = 0.175.
		// The blend ends are at 0.075 and 0.425, and lerping by 0.25 lands at 0.1625 of the way
		// from colour 2 to colour 3.
		float rangeFraction = fuzzyTemperatureRange - (float)lowerRange;
		float blendSpread = Mathf.Abs(fuzzyTemperatureRange - (float)nearestRange) * 0.7f;
		// When already in the target range, the colour eases 20% per frame toward that range's
		// colour.
		if (currentRange == targetRange)
		{
			productTemperatureImage.color = Color.Lerp(productTemperatureImage.color, temperatureColors[currentRange], 0.2f);
			return;
		}
		// Neighbour ranges outside the colour table fall back to white.
		if (lowerRange >= 0 && upperRange < temperatureColors.Length)
		{
			Color lowerColor = temperatureColors[lowerRange];
			Color upperColor = temperatureColors[upperRange];
			Color lowerBlend = Color.Lerp(lowerColor, upperColor, rangeFraction - blendSpread);
			Color upperBlend = Color.Lerp(lowerColor, upperColor, rangeFraction + blendSpread);
			productTemperatureImage.color = Color.Lerp(lowerBlend, upperBlend, rangeFraction);
		}
		else
		{
			productTemperatureImage.color = Color.white;
		}
	}

	public void SetTemperature(ProductPart pp)
	{
		SetTemperatureRange(pp.TemperatureRange);
	}

	public void SetTemperatureRange(TemperatureRange tr)
	{
		int rangeIndex = (int)tr;
		// A range with no colour entry shows white instead of throwing.
		try
		{
			productTemperatureImage.color = temperatureColors[rangeIndex];
		}
		catch (IndexOutOfRangeException)
		{
			productTemperatureImage.color = Color.white;
		}
	}

	private void GoodnessesUpdate()
	{
		// Icons pair with goodness types by index, and entries beyond the shorter list are
		// ignored.
		for (int i = 0; i < goodnessOrder.Count && i < iconsOrder.Count; i++)
		{
			float averageVisualValue = tracked.stats.thermalGoodness.GetAverageVisualValue(goodnessOrder[i]);
			bool isVisible = averageVisualValue > 0.001f;
			iconsOrder[i].gameObject.SetActive(isVisible);
			if (isVisible)
			{
				Color startColor;
				Color endColor;
				if (averageVisualValue >= 199f)
				{
					endColor = (startColor = goodnessColors[2]);
				}
				if (averageVisualValue >= 180f)
				{
					// From 180 up, burnFactor is the squared progress toward 200. At 190 it is
					// 0.25, so the ends spread by 0.3 × 0.25 to 0.175 and 0.325.
					float burnFactor = (averageVisualValue - 180f) / 20f;
					burnFactor *= burnFactor;
					float roundingDistance = Mathf.Abs(burnFactor - Mathf.Round(burnFactor));
					startColor = Color.Lerp(goodnessColors[1], goodnessColors[2], burnFactor - 0.3f * roundingDistance);
					endColor = Color.Lerp(goodnessColors[1], goodnessColors[2], burnFactor + 0.3f * roundingDistance);
				}
				else if (averageVisualValue >= 100.3f)
				{
					endColor = (startColor = goodnessColors[1]);
				}
				else if (averageVisualValue > 99.7)
				{
					startColor = goodnessColors[0];
					endColor = goodnessColors[1];
				}
				else
				{
					endColor = (startColor = goodnessColors[0]);
				}
				// The target swings between the start and end colours once per second, and the
				// icon moves 30% toward it each frame.
				iconsOrder[i].color = Color.Lerp(iconsOrder[i].color, Color.Lerp(startColor, endColor, 0.5f + Mathf.Sin(Time.unscaledTime * Mathf.PI * 2f) * 0.5f), 0.3f);
			}
		}
	}

	private void OnDisable()
	{
		// Icons stay hidden after re-enable until GoodnessesUpdate finds a value above 0.001.
		foreach (Image item in iconsOrder)
		{
			item.gameObject.SetActive(value: false);
		}
	}
}
