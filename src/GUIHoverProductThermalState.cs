using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Temperature swatch and the cooking-goodness icons for the tracked part.
/// </summary>
public class GUIHoverProductThermalState : MonoBehaviour
{
	public Image productTemperatureImage;

	private ProductPart tracked;

	private List<ProductPart> otherTracked = new List<ProductPart>();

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
		if ((bool)tracked)
		{
			UpdateTemperature(tracked, otherTracked);
			GoodnessesUpdate();
			// The reference temperature is sampled every 3 seconds, so the rising/falling
			// direction reflects the trend over that window and not per-frame noise.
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
		if ((bool)tracked)
		{
			if (others == null)
			{
				SetTemperature(pp);
				lastTemperature = pp.Temperature;
			}
			else
			{
				float temperature = pp.Temperature;
				foreach (ProductPart other in others)
				{
					if (other == null || other == pp)
					{
						continue;
					}
					temperature += other.Temperature;
				}
				// Plain mean of temperatures here, while UpdateTemperature weights by mass. E.g.
				// pp 20 plus others 40 and 60 gives 40.
				temperature /= (float)(1 + others.Count((ProductPart x) => x != null && x != pp));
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
		float num = 0f;
		if (others == null)
		{
			num = pp.Temperature;
		}
		else
		{
			float num2 = pp.GetMass();
			float num3 = pp.Temperature * num2;
			foreach (ProductPart other in others)
			{
				if (other == null || other == pp)
				{
					continue;
				}
				float mass = other.GetMass();
				num2 += mass;
				num3 += other.Temperature * mass;
			}
			if (num2 > 0f)
			{
				num3 /= num2;
			}
			num = num3;
		}
		int num4 = (int)ProductPart.GetTemperatureRange(num);
		float fuzzyTemperatureRange = PresentationUtils.GetFuzzyTemperatureRange(num);
		int num5 = Mathf.FloorToInt(fuzzyTemperatureRange);
		int value = Mathf.CeilToInt(fuzzyTemperatureRange);
		int num6 = Mathf.RoundToInt(fuzzyTemperatureRange);
		int num7 = -1;
		// Rising temperature picks the upper neighbouring range, falling picks the lower, and
		// steady keeps the current range; if the pick matches the current range the colour eases
		// to that range's colour.
		num7 = ((!(pp.Temperature - lastTemperature > 0f)) ? ((!(pp.Temperature - lastTemperature < 0f)) ? num4 : num5) : value);
		float num8 = fuzzyTemperatureRange - (float)num5;
		float num9 = Mathf.Abs(fuzzyTemperatureRange - (float)num6) * 0.7f;
		if (num4 == num7)
		{
			productTemperatureImage.color = Color.Lerp(productTemperatureImage.color, temperatureColors[num4], 0.2f);
			return;
		}
		// Blends between the two ranges around the fuzzy value. Out-of-bounds ranges fall back to
		// white.
		if (num5 >= 0 && value < temperatureColors.Length)
		{
			Color a = temperatureColors[num5];
			Color b = temperatureColors[value];
			Color a2 = Color.Lerp(a, b, num8 - num9);
			Color b2 = Color.Lerp(a, b, num8 + num9);
			productTemperatureImage.color = Color.Lerp(a2, b2, num8);
		}
		else
		{
			productTemperatureImage.color = Color.white;
		}
	}

	public void SetTemperature(ProductPart pp)
	{
		TemperatureRange temperatureRange = pp.TemperatureRange;
		SetTemperatureRange(temperatureRange);
	}

	public void SetTemperatureRange(TemperatureRange tr)
	{
		int num = (int)tr;
		try
		{
			productTemperatureImage.color = temperatureColors[num];
		}
		catch (IndexOutOfRangeException)
		{
			productTemperatureImage.color = Color.white;
		}
	}

	private void GoodnessesUpdate()
	{
		for (int i = 0; i < goodnessOrder.Count && i < iconsOrder.Count; i++)
		{
			float averageVisualValue = tracked.stats.thermalGoodness.GetAverageVisualValue(goodnessOrder[i]);
			bool flag = averageVisualValue > 0.001f;
			iconsOrder[i].gameObject.SetActive(flag);
			if (flag)
			{
				Color color;
				Color color2;
				// Values from 199 up also pass the next check, which overwrites these colours.
				if (averageVisualValue >= 199f)
				{
					color2 = (color = goodnessColors[2]);
				}
				if (averageVisualValue >= 180f)
				{
					// From 180 to 200 the blend toward the burnt colour rises quadratically: at
					// 190 the factor is 0.25.
					float num = (averageVisualValue - 180f) / 20f;
					num *= num;
					float num2 = Mathf.Abs(num - Mathf.Round(num));
					color = Color.Lerp(goodnessColors[1], goodnessColors[2], num - 0.3f * num2);
					color2 = Color.Lerp(goodnessColors[1], goodnessColors[2], num + 0.3f * num2);
				}
				else if (averageVisualValue >= 100.3f)
				{
					color2 = (color = goodnessColors[1]);
				}
				else if (averageVisualValue > 99.7)
				{
					color = goodnessColors[0];
					color2 = goodnessColors[1];
				}
				else
				{
					color2 = (color = goodnessColors[0]);
				}
				// Each icon pulses between its two colours once per second and eases toward that
				// by 30% per frame.
				iconsOrder[i].color = Color.Lerp(iconsOrder[i].color, Color.Lerp(color, color2, 0.5f + Mathf.Sin(Time.unscaledTime * (float)Mathf.PI * 2f) * 0.5f), 0.3f);
			}
		}
	}

	/// <summary>
	/// Icons start hidden on the next enable until GoodnessesUpdate decides which to show.
	/// </summary>
	private void OnDisable()
	{
		foreach (Image item in iconsOrder)
		{
			item.gameObject.SetActive(value: false);
		}
	}
}
