/*
 * Keeps a byte array and a list of saveable items, and passes the before-save and after-load
 * callbacks to each item in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CookingSave
{
    [SerializeField]
    public byte[] md5;

    [SerializeField]
    public List<ISaveable> toSave = new List<ISaveable>();

    public void BeforeSave()
    {
        foreach (ISaveable item in toSave)
        {
            item.BeforeSave();
        }
    }

    public void ApplyLoad()
    {
        foreach (ISaveable item in toSave)
        {
            item.AfterLoad();
        }
    }
}
