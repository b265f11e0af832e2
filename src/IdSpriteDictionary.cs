/*
 * Makes an int-to-sprite dictionary editable in the Unity inspector by filling the dictionary from
 * a serialized id and sprite list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IdSpriteDictionary : Dictionary<int, Sprite>, ISerializationCallbackReceiver
{
	[SerializeField]
	private List<IdSprite> list;
		
	public void OnAfterDeserialize()
	{
		if (list.Count != Count)
		{
			OnBeforeSerialize();
		}
	}

	/// <summary>
	/// Clears and refills the dictionary from the list; for a repeated id only its first entry is
	/// kept.
	/// </summary>
	public void OnBeforeSerialize()
	{
		Clear();

		if (list == null)
		{
			list = new List<IdSprite>();
		}

		for (int i = 0; i < list.Count; i++)
		{
			if (!ContainsKey(list[i].Id))
			{
				Add(list[i].Id, list[i].Sprite);
			}
		}
	}
}
