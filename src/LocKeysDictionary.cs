/*
 * Dictionary from key to per-language values whose contents are rebuilt from a serialized list of
 * LocKeys rows, so the list is the stored form and the dictionary a lookup view.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LocKeysDictionary : Dictionary<string, string[]>, ISerializationCallbackReceiver 
{

    [SerializeField] 
    private List<LocKeys> locKeys = new List<LocKeys>();
    public List<LocKeys> LocKeys 
    {
        get => this.locKeys;
        set => this.locKeys = value;
    }

    public void OnAfterDeserialize()
    {

		if(this.locKeys.Count != this.Count) this.OnBeforeSerialize();
    }

    public void OnBeforeSerialize()
    {
        this.Clear();
		if(this.locKeys == null) this.locKeys = new List<LocKeys>();
        for(int i = 0; i < this.locKeys.Count; i++)
        {
            // When a key repeats, the first row wins and later duplicates are left out of the
            // dictionary.
            if(!this.ContainsKey(this.locKeys[i].Key))
			{
				this.Add(this.locKeys[i].Key, this.locKeys[i].Values);
			}
        }
    }
}
