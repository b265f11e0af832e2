using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An insane script to hold sprites of the types.
/// Not sure why I added it since seems to be only needed
/// for 5 usages but if anyone is still there, TypeManager would be proper for that.
/// </summary>
public class TypeIconsBank : MonoBehaviour
{
	private static TypeIconsBank instance;

	public Sprite wutIcon;

	[SerializeField]
	private List<UtensilCategory> utensilsCategories;

	[SerializeField]
	private List<Sprite> utensilsIcons;

	void Awake()
	{
		// The category list is rebuilt in enum order, so utensilsIcons must be set in the same
		// order as the enum values.
		utensilsCategories = System.Enum.GetValues(typeof(UtensilCategory)).OfType<UtensilCategory>().ToList();
		instance = this;
	}

	public static Sprite GetUtensilTypeSprite(UtensilCategory category)
	{
		if (instance)
		{
			int i = instance.utensilsCategories.IndexOf(category);
			// A category without an icon gets null; IndexOf returns -1 for a value outside the
			// list, which would throw on the index below.
			if (i >= instance.utensilsIcons.Count)
			{
				return null;
			}
			return instance.utensilsIcons[i];
		}
		// Null when no bank has run Awake yet.
		return null;
	}
}
