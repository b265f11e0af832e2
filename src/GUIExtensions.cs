/*
 * Extension helpers that build slash-separated hierarchy paths for objects and count occurrences
 * of a substring.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using TMPro;


public static class GUIExtensions
{
    /// <summary>
    /// Walks up through the parents and prepends each name, so the result reads from the root down,
    /// for example "Canvas/Panel/Button".
    /// </summary>
    public static string GetGameObjectPath(this GameObject obj)
    {
        string path = obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = obj.name + "/" + path;
        }
        return path;
    }

    public static string GetGameObjectPath(this Transform transform)
    {
        string path = transform.name;
        while (transform.parent != null)
        {
            transform = transform.parent;
            path = transform.name + "/" + path;
        }
        return path;
    }

    /// <summary>
    /// Counts non-overlapping matches by jumping past each hit. For "aaaa" and "aa", hits at 0 and
    /// 2 give 2. An empty search value throws.
    /// </summary>
    public static int AllIndexesOf(this string str, string value)
    {
        if (String.IsNullOrEmpty(value))
            throw new ArgumentException("the string to find may not be empty", "value");
        int count = 0;
        for (int i = 0; i < str.Length; i += value.Length)
        {
            i = str.IndexOf(value, i);
            if (i == -1)
                break;
            count++;
        }
        return count;
    }
}
