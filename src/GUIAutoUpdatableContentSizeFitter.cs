/*
 * Keeps a ContentSizeFitter switched off, except for one frame whenever this object's rect, its
 * size or its active children change, so layout is recomputed only on change. Update compares
 * snapshots taken in Awake with the current values. On a difference, UpdateFitter refreshes the
 * snapshot and, in play mode only, briefly enables the fitter on this object and on every ancestor
 * carrying this component. Once the fitter is turned off again, the size it produced is written
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(LayoutGroup))]
[RequireComponent(typeof(ContentSizeFitter))]
[ExecuteInEditMode]
public class GUIAutoUpdatableContentSizeFitter : MonoBehaviour
{
    [SerializeField] [ReadOnly] private LayoutGroup       layoutGroup;
    [SerializeField] [ReadOnly] private ContentSizeFitter contentSizeFitter;

    /// <summary>
    /// Snapshot of this object's own state from the last update, compared against the live values
    /// each frame in Update.
    /// </summary>
    private RectTransform myTransform;
    private int           myChildCount;
    private Rect          myRect;
    private Vector2       mySize;

    /// <summary>
    /// Per-index snapshot of the active children with their rects and sizes, built by
    /// UpdateCurrentChildren and checked by ChildrenChanged.
    /// </summary>
    [SerializeField] private List<RectTransform> childrenTransforms;
    private                   List<Rect>         childrenRects;
    private                   List<Vector2>      childrenSizes;

    void Awake()
    {
        myTransform      = GetComponent<RectTransform>();
        layoutGroup      = GetComponent<LayoutGroup>();
        contentSizeFitter = GetComponent<ContentSizeFitter>();
        myChildCount     = GetActiveChildCount();
        myRect           = myTransform.rect;
        mySize           = myTransform.sizeDelta;
        UpdateCurrentChildren();
    }

    void Update()
    {
        if (myRect != myTransform.rect || mySize != myTransform.sizeDelta)
        {
            UpdateFitter();
        }
        else
        {
            if (myChildCount != GetActiveChildCount() || ChildrenChanged())
            {
                UpdateFitter();
                // The child snapshot is refreshed only on this branch; a change of this object's
                // own size alone leaves it as it was.
                UpdateCurrentChildren();
            }
        }
    }

    void UpdateFitter()
    {
        myChildCount = GetActiveChildCount();
        myRect       = myTransform.rect;
        mySize       = myTransform.sizeDelta;

        // Runs in edit mode too, but there only the snapshot is updated and no fitter is toggled.
        if (!Application.isPlaying)
        {
            return;
        }

        ToggleCSFInParents();
    }

    private void ToggleCSF()
    {
        contentSizeFitter.enabled = true;
        // After the frame's layout pass, the computed size is saved and written back once the
        // fitter is disabled, so the size stays when the fitter no longer drives it.
        CoroutineManager.Me.StartWaitForEndOfFrame(() =>
        {
            mySize = myTransform.sizeDelta;
            contentSizeFitter.enabled = false;
            myTransform.sizeDelta     = mySize;
        });
    }

    private void ToggleCSFInParents() // Updates fitter on self and all its parents
    {
        // GetComponentsInParent includes this object, so self is toggled along with every active
        // ancestor that has this component.
        var parentFitters = transform.GetComponentsInParent<GUIAutoUpdatableContentSizeFitter>();
        foreach (var parentFitter in parentFitters)
        {
            parentFitter.ToggleCSF();
        }
    }

    int GetActiveChildCount()
    {
        int count = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }

        return count;
    }

    List<RectTransform> GetActiveChildrenTransforms()
    {
        var children = new List<RectTransform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = (RectTransform)transform.GetChild(i);
            if (child != null && child.gameObject.activeSelf)
            {
                children.Add(child);
            }
        }

        return children;
    }

    void UpdateCurrentChildren()
    {
        childrenTransforms = GetActiveChildrenTransforms();
        childrenRects      = childrenTransforms.Select(x => x.rect).ToList();
        childrenSizes      = childrenTransforms.Select(x => x.sizeDelta).ToList();
    }

    bool ChildrenChanged()
    {
        for (int i = 0; i < childrenTransforms.Count; i++)
        {
            // A destroyed child compares equal to null in Unity, so any destroyed entry counts as
            // a change.
            if (childrenTransforms[i] == null)
            {
                return true;
            }
        }

        var swap  = GetActiveChildrenTransforms();
        if (swap.Count != childrenTransforms.Count)
        {
            return true;
        }

        // Compares by index: a child whose width grows from 100 to 120 has a different sizeDelta,
        // so this returns true.
        for (int i = 0; i < childrenTransforms.Count; i++)
        {
            if (childrenRects[i] != swap[i].rect)
            {
                return true;
            }

            if (childrenSizes[i] != swap[i].sizeDelta)
            {
                return true;
            }
        }

        return false;
    }
}
