/*
 * Scene component that stores TextMesh Pro font asset packs, color gradients and icon strings,
 * which other code reads through the static Me accessor.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;



public class TMPCreator : MonoBehaviour
{
	private static TMPCreator me;
	public static TMPCreator Me
	{
		get
		{
			// Searches the scene only when nothing is cached or the cached instance was destroyed.
			if(me == null)	me = FindObjectOfType<TMPCreator>();
			return me;
		}
	}
	public List<TMPFontAssetPack> AssetPacks;
	public TMP_ColorGradient GoldGradient;
	public TMP_ColorGradient GreenGradient;
	public TMP_ColorGradient RedGradient;

	public string textIconStar;
	public string textIconFame;
	public string textIconArrow;
	public string textIconMoney;
	public string textIconCP;
	public string textIconMoneyWhite;
	public string textIconMoneyBlue;
	
}
