/*
 * GetInstance returns a new copy of the given object made by Instantiate.
 */
using System;
using UnityEngine;

public class ScriptableObjectExtended<T> : ScriptableObject where T : UnityEngine.Object
{
    public static T GetInstance(T cpy)
    {
        return Instantiate(cpy);
    }
}
