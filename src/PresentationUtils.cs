/*
 * Presentation helpers resolve a price or icon from an untyped object by testing its runtime type
 * in a fixed order. They format stored quantities as localized millilitre, litre, gram or kilogram
 * text and shape 0 to 1 easing curves. One produces a smoothed temperature band value, and
 * coroutines delay actions or animate UI alpha and fill. GetPrice returns -1 for anything it
 * cannot price, and CanAfford turns that into false. The curve and formatting helpers keep no
 * state; the coroutines run only when started through StartCoroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public static class PresentationUtils
{
	/// <summary>
	/// Checks Product, ProductGroup, Container, Stack and Tool in that order and the first match
	/// wins; only products and groups get a skill multiplier.
	/// </summary>
	public static float GetPrice(object o)
	{
		Product product = o as Product;
		if (product)
		{
			float price = product.group.cost;
			PresentationUtils.ModifyProductPriceBySkills(ref price, product);
			return price;
		}
		ProductGroup productGroup = o as ProductGroup;
		if (productGroup)
		{
			float price = productGroup.cost;
			PresentationUtils.ModifyProductPriceBySkills(ref price, productGroup.spice, productGroup.fluid);
			return price;
		}
		Container container = o as Container;
		if (container == null)
		{
			// A Stack is priced as the container template named by its idToCreate, when
			// StandsManager returns one.
			Stack stack = o as Stack;
			if (stack)
			{
				GameObject containerTemplate = LanleTix.Singleton<StandsManager>.Me.GetContainerTemplate(stack.idToCreate, false);
				if (containerTemplate)
				{
					container = containerTemplate.GetComponent<Container>();
				}
			}
		}
		if (container)
		{
			return container.Cost;
		}
		Tool tool = o as Tool;
		if (tool)
		{
			return tool.cost;
		}
		// -1 marks anything unpriceable; CanAfford tests for a negative value.
		return -1f;
	}

	private static void ModifyProductPriceBySkills(ref float price, Product product)
	{
		// First match wins: the liquid multiplier, then spice, then the general product one, so
		// exactly one multiplier is applied.
		if (product is InfiniteFluidProduct)
		{
			price *= SkillSystem.GetSkill<BetterLiquidPrices>().GetMultipler();
			return;
		}
		if (product is InfiniteSpiceProduct)
		{
			price *= SkillSystem.GetSkill<BetterSpicePrices>().GetMultipler();
			return;
		}
		price *= SkillSystem.GetSkill<BetterProductPrices>().GetMultipler();
	}

	private static void ModifyProductPriceBySkills(ref float price, bool isSpice, bool isFluid)
	{
		// Same order as the Product overload, driven by the group's flags; a group flagged both
		// fluid and spice gets the liquid multiplier.
		if (isFluid)
		{
			price *= SkillSystem.GetSkill<BetterLiquidPrices>().GetMultipler();
			return;
		}
		if (isSpice)
		{
			price *= SkillSystem.GetSkill<BetterSpicePrices>().GetMultipler();
			return;
		}
		price *= SkillSystem.GetSkill<BetterProductPrices>().GetMultipler();
	}

	public static bool CanAfford(object o)
	{
		float price = PresentationUtils.GetPrice(o);
		// A negative price means no price, so it is never affordable; a price equal to current
		// cash is affordable.
		return price >= 0f && PresentationUtils.CanAfford(price);
	}

	public static bool CanAfford(float cost)
	{
		return PlayerStats.Me.Cash >= cost;
	}

	public static bool GetIcon(object content, out Sprite individualSprite, out Sprite typeSprite)
	{
		typeSprite = null;
		ProductGroup productGroup = content as ProductGroup;
		if (productGroup == null)
		{
			Product product = content as Product;
			if (product)
			{
				productGroup = product.group;
			}
			else
			{
				ProductPartStats productPartStats = content as ProductPartStats;
				if (productPartStats != null)
				{
					// Part stats resolve through ProductsManager by productID; if that yields
					// nothing, the later type checks still run.
					productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(productPartStats.productID);
				}
			}
		}
		if (productGroup)
		{
			individualSprite = productGroup.icon;
			return true;
		}
		Container container = content as Container;
		if (container)
		{
			individualSprite = container.icon;
			typeSprite = TypeIconsBank.GetUtensilTypeSprite(container.category);
			return true;
		}
		Tool tool = content as Tool;
		if (tool)
		{
			MovableTool movableTool = tool as MovableTool;
			if (movableTool)
			{
				individualSprite = movableTool.icon;
			}
			else
			{
				individualSprite = null;
			}
			// A Tool that is not a MovableTool still returns true, with a null individualSprite
			// but a type sprite.
			typeSprite = TypeIconsBank.GetUtensilTypeSprite(tool.category);
			return true;
		}
		individualSprite = null;
		return false;
	}

	/// <summary>
	/// Same product lookup as the out-parameter overload, but no type sprite, and only MovableTool
	/// tools yield an icon; anything else gives null.
	/// </summary>
	public static Sprite GetIcon(object content)
	{
		ProductGroup productGroup = content as ProductGroup;
		if (productGroup == null)
		{
			Product product = content as Product;
			if (product)
			{
				productGroup = product.group;
			}
			else
			{
				ProductPartStats productPartStats = content as ProductPartStats;
				if (productPartStats != null)
				{
					productGroup = LanleTix.Singleton<ProductsManager>.Me.GetProductGroup(productPartStats.productID);
				}
			}
		}
		if (productGroup)
		{
			return productGroup.icon;
		}
		Container container = content as Container;
		if (container)
		{
			return container.icon;
		}
		MovableTool movableTool = content as MovableTool;
		if (movableTool)
		{
			return movableTool.icon;
		}
		return null;
	}

	public static string GetProductCountString(Product product, string separator = "")
	{
		// Spice products are kept out of the fluid flag so they format as grams.
		return PresentationUtils.GetProductCountString(product.GetMass(), product is InfiniteFluidProduct && !(product is InfiniteSpiceProduct), product is InfiniteSpiceProduct, separator);
	}

	public static string GetProductCountString(ProductGroup group, float Count, string separator = "")
	{
		if (group)
		{
			return PresentationUtils.GetProductCountString(Count, group.fluid, group.spice, separator);
		}
		// A null group formats as a plain solid, so Count is read as kilograms.
		return PresentationUtils.GetProductCountString(Count, false, false, separator);
	}

	/// <summary>
	/// Fluids are read as millilitres, spices as grams, and everything else as kilograms scaled by
	/// 1000 into grams before formatting.
	/// </summary>
	public static string GetProductCountString(float Count, bool fluid = false, bool spice = false, string separator = "")
	{
		string text = string.Empty;
		if (fluid)
		{
			if (Count < 1f)
			{
				text = "<1" + separator + Localization.Get("quantity_ml");
			}
			else if (Count < 1000f)
			{
				text = Count.ToString("F0") + separator + Localization.Get("quantity_ml");
			}
			else
			{
				// 1500 ml becomes "1.5" followed by the separator and the litre label.
				text = ((double)Count * 0.001).ToString("F1") + separator + Localization.Get("quantity_l");
			}
		}
		else
		{
			float grams = Count;
			if (!spice)
			{
				grams *= 1000f;
			}
			// A solid with Count 2.5 is 2500 g and prints as 2.5 kg; Count 0.25 prints as 250 g;
			// anything under one gram prints as <1.
			if (grams < 1f)
			{
				text = "<1" + separator + Localization.Get("quantity_g");
			}
			else if (grams < 1000f)
			{
				text = grams.ToString("F0") + separator + Localization.Get("quantity_g");
			}
			else
			{
				text = (grams * 0.001f).ToString("F1") + separator + Localization.Get("quantity_kg");
			}
		}
		return text;
	}

	/// <summary>
	/// Waits the given number of frames before making the group fully opaque; with frames 0 it
	/// happens on the first step.
	/// </summary>
	public static IEnumerator ShowGroupAfterFrames(CanvasGroup group, int frames = 1)
	{
		int nextFrame;
		for (int i = 0; i < frames; i = nextFrame)
		{
			yield return null;
			nextFrame = i + 1;
		}
		group.alpha = 1f;
		yield break;
	}

	public static float SinTaylor3(float x)
	{
		// The input is scaled by this constant before the cubic x - x³/6 is applied, so the result
		// differs from the plain truncated series.
		x *= 0.90099f;
		return -x * x * x * 0.16666667f + x;
	}

	public static float SinTaylor5(float x)
	{
		// Sine Taylor terms up to x⁵; the error grows quickly away from zero.
		return x * x * x * x * x * 0.008333333f - x * x * x * 0.16666667f + x;
	}

	public static float SinTaylor7(float x)
	{
		return -x * x * x * x * x * x * x / 5040f + x * x * x * x * x * 0.008333333f - x * x * x * 0.16666667f + x;
	}

	public static float SinSquare01(float t)
	{
		// Quarter sine squared: 0 at t = 0, 0.5 at t = 0.5, 1 at t = 1, flat at both ends.
		float sin = Mathf.Sin(t * Mathf.PI * 0.5f);
		return sin * sin;
	}

	public static float SinSquare01WithMargin(float t, float margin)
	{
		return PresentationUtils.SinSquare01WithMargins(t, margin, margin);
	}

	public static float SinSquare01WithMargins(float t, float marginLeft, float marginRight)
	{
		float sin = PresentationUtils.Sin01WithMargins(t, marginLeft, marginRight);
		return sin * sin;
	}

	public static float SinPow01WithMargins(float t, float pow = 0.6f, float marginLeft = 0f, float marginRight = 0.2f)
	{
		// Default power 0.6 lifts the curve, and the default right margin of 0.2 makes it reach 1
		// at t = 0.8.
		return Mathf.Pow(PresentationUtils.Sin01WithMargins(t, marginLeft, marginRight), pow);
	}

	public static float Sin01(float t)
	{
		return Mathf.Sin(t * Mathf.PI * 0.5f);
	}

	public static float Sin01WithMargin(float t, float margin)
	{
		return PresentationUtils.Sin01WithMargins(t, margin, margin);
	}

	/// <summary>
	/// Outside the margins the curve snaps to 0 or 1; in between t is offset by marginLeft and
	/// divided by 1 - marginLeft - marginRight before the quarter sine is taken.
	/// </summary>
	public static float Sin01WithMargins(float t, float marginLeft, float marginRight)
	{
		if (t < marginLeft)
		{
			return 0f;
		}
		if (t > 1f - marginRight)
		{
			return 1f;
		}
		// With margins 0.1 and 0.2 the width is 0.7, so t = 0.5 maps to 0.4/0.7 ≈ 0.571 of the
		// quarter turn and returns about 0.78; at t = 1 - marginRight the sine reaches 1, matching
		// the clamp.
		float innerWidth = 1f - marginLeft - marginRight;
		return Mathf.Sin((t - marginLeft) / innerWidth * Mathf.PI * 0.5f);
	}

	public static float CosSquare01(float t)
	{
		// Mirror of SinSquare01, falling from 1 to 0; the two sum to 1 for any t.
		float cos = Mathf.Cos(t * Mathf.PI * 0.5f);
		return cos * cos;
	}

	public static float Cos01(float t)
	{
		return Mathf.Cos(t * Mathf.PI * 0.5f);
	}

	/// <summary>
	/// Returns 0 to 3, blending smoothly across edges at 5, 22 and 50: within fuzzyWidth of edge i
	/// the result lies between i and i + 1, elsewhere it is the byte value of
	/// ProductPart.GetTemperatureRange.
	/// </summary>
	public static float GetFuzzyTemperatureRange(float t)
	{
		float fuzzyWidth = 5f;
		// Above 30 the blend zone widens to 12, so edge 22 still blends up to 34 and edge 50
		// blends from 38 to 62.
		if (t > 30f)
		{
			fuzzyWidth = 12f;
		}
		if (t < 5f - fuzzyWidth)
		{
			return 0f;
		}
		if (t > 50f + fuzzyWidth)
		{
			return 3f;
		}
		float[] array = new float[]
		{
			t - 5f,
			t - 22f,
			t - 50f
		};
		for (int i = 0; i < array.Length; i++)
		{
			if (Mathf.Abs(array[i]) < fuzzyWidth)
			{
				float normalizedOffset = array[i] / fuzzyWidth;
				float absOffset = (normalizedOffset >= 0f) ? normalizedOffset : (-normalizedOffset);
				// Power 0.6 steepens the change near the edge; t = 20 is 2 below edge 22, an
				// offset of -0.4, giving 1.5 - 0.5·0.4^0.6 ≈ 1.21.
				float curvedOffset = ((normalizedOffset >= 0f) ? 1f : -1f) * Mathf.Pow(absOffset, 0.6f) * 0.5f;
				return (float)i + 0.5f + curvedOffset;
			}
		}
		return (float)((byte)ProductPart.GetTemperatureRange(t));
	}

	public static float GetNormalizedPositionOnListScroll(int index, int listCount)
	{
		// The first item maps to 1 and the last to 0; index 2 of 5 gives 1 - 2/4 = 0.5, and lists
		// of zero or one item give 1.
		return 1f - ((listCount <= 1) ? 0f : ((float)index / (float)(listCount - 1)));
	}

	public static float GetSignOrZero(float f)
	{
		if (f > 0f)
		{
			return 1f;
		}
		if (f < 0f)
		{
			return -1f;
		}
		return 0f;
	}

	public static IEnumerator ActionAfterSeconds(Action action, float time)
	{
		// Scaled time, so this stalls while Time.timeScale is 0; the Realtime variant below
		// ignores timeScale.
		yield return new WaitForSeconds(time);
		action();
		yield break;
	}

	public static IEnumerator ActionAfterSecondsRealtime(Action action, float time)
	{
		yield return new WaitForSecondsRealtime(time);
		action();
		yield break;
	}

	public static IEnumerator ShowCanvasGroupInTime(CanvasGroup cg, float time)
	{
		// Starts from the current alpha and gains a full unit per time seconds of unscaled time;
		// interactable is switched on only after the loop ends.
		for (float i = cg.alpha; i <= 1f; i += Time.unscaledDeltaTime / time)
		{
			cg.alpha = i;
			yield return null;
		}
		cg.alpha = 1f;
		cg.interactable = true;
		yield break;
	}

	public static IEnumerator MoveFill(Image image, float startFill, float endFill, float speed = 0.7f)
	{
		// Progress advances speed units per unscaled second, so the default 0.7 takes about 1.43
		// seconds; Sin01 eases the end, and the final assignment lands exactly on endFill.
		for (float i = 0f; i <= 1f; i += Time.unscaledDeltaTime * speed)
		{
			image.fillAmount = Mathf.Lerp(startFill, endFill, PresentationUtils.Sin01(i));
			yield return null;
		}
		image.fillAmount = endFill;
		yield break;
	}

	public static void SetAlpha(this Graphic graphic, float value)
	{
		// Color is a struct, so it is copied, changed and assigned back.
		Color color = graphic.color;
		color.a = value;
		graphic.color = color;
	}

	public static string FixNewLineSigns(this string source)
	{
		// Splits on the two-character sequence backslash plus n, not a real newline, trims each
		// piece and joins with real newlines, so spaces around each marker vanish.
		string[] array = source.Split(new string[]
		{
			"\\n"
		}, StringSplitOptions.None);
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = array[i].Trim();
		}
		return string.Join("\n", array);
	}
}
