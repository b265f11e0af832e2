/*
 * Editor and runtime helper that turns on hidden content. A context-menu command gathers inactive
 * objects under Parent into ToSwitchOn. SwitchToFullVersion then sets IsSwitched and activates
 * every object in ToSwitchOn and ToSwitchOnWithoutLoseParent. A separate command reports every
 * DummyMovable whose id is 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwitcherToFullContent : MonoBehaviour
{
    public bool IsSwitched;
    public List<GameObject> ToSwitchOn;
    public List<GameObject> ToSwitchOnWithoutLoseParent;
    public List<GameObject> ToResetAlpha = new List<GameObject>();

    public List<GameObject> FakeDishes;

    public GameObject GUIm;
    public Texture Alpha;

    public GameObject Parent;
    /// <summary>
    /// Depth passed to AddRecursiveDisabledObject whenever it descends into a child.
    /// </summary>
    public int OnDepth = 2;

    [ContextMenu("Add to ToSwitchOn all inactive objects from parent")]
    public void SwitchOnAllObjects()
    {
        // Without a parent there is nothing to scan, so the command logs an error and adds
        // nothing.
        if (Parent == null)
        {
            Debug.LogError("Parent is null");
            return;
        }
        AddRecursiveDisabledObject(Parent, ToSwitchOn, OnDepth);
    }

    /// <summary>
    /// Walks the children of gb. While depth is above zero, each child decrements depth and is
    /// descended into with the depth reset to OnDepth, not tested itself. Once depth reaches zero,
    /// the remaining children are tested, and the inactive ones are appended to list. Duplicates
    /// are not filtered, so running the command twice adds the same objects again.
    /// </summary>
    public void AddRecursiveDisabledObject(GameObject gb, List<GameObject> list, int depth)
    {
        foreach (Transform child in gb.transform)
        {
            if (depth > 0)
            {
                depth--;
                AddRecursiveDisabledObject(child.gameObject, list, OnDepth);
                continue;
            }

            if (depth < 0)
            {
                return;
            }

            if (!child.gameObject.activeSelf)
            {
                list.Add(child.gameObject);
            }
        }
    }

    [ContextMenu("Switch to full version")]
    public void SwitchToFullVersion()
    {
        // The flag is set before activation, so scripts enabled by SetActive can already read
        // IsSwitched as true.
        IsSwitched = true;

        for (int i = 0; i < ToSwitchOn.Count; i++)
        {
            ToSwitchOn[i].SetActive(true);
        }

        for (int i = 0; i < ToSwitchOnWithoutLoseParent.Count; i++)
        {
            ToSwitchOnWithoutLoseParent[i].SetActive(true);
        }
    }

    [ContextMenu("ListAllWithID0")]
    public void ListAllWithID0()
    {
        // Finds every active DummyMovable in the scene and logs the name of each one with id 0 as
        // an error, so they show up in the console.
        var dummies = FindObjectsOfType<DummyMovable>();
        foreach (var d in dummies)
        {
            if (d.id == 0)
            {
                Debug.LogError(d.name);
            }
        }
    }
}
