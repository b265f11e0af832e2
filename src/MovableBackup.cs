/*
 * Keeps a recorded parent and child list for a GameObject alongside Unity's transform hierarchy,
 * so an object can be moved under another transform and later put back, and stores a layer to
 * restore afterwards. Init snapshots the current layer, transform parent and direct children.
 * Attach and Detach keep this record and the parent's child list in step, while NullMovableParents
 * and CollapseMovable change only the transform hierarchy and use the record to restore it. Layer
 * methods and DoRecursive walk the recorded children rather than transform children, and
 * TryGetComponent walks the recorded parents upward. The static field lb is a scratch slot shared
 * by every instance and overwritten by each TryGetComponent call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class MovableBackup : MonoBehaviour
{
    /// <summary>
    /// Recorded parent; Detach clears it without touching transform.parent, so the two can differ.
    /// </summary>
    public Transform parent;
    /// <summary>
    /// Recorded children; may hold destroyed transforms until it is read through Children.
    /// </summary>
    public List<Transform> children;

    /// <summary>
    /// Set by Init so that later Init(false) calls keep the first snapshot.
    /// </summary>
    private bool init;
    private static MovableBackup lb;

    /// <summary>
    /// Layer that RevertLayer restores; it is serialized, and the context-menu tools below fill it
    /// in.
    /// </summary>
    [SerializeField]
    private int layerBackup;
    /// <summary>
    /// Previous layerBackup saved by ChangeBackupLayer for a one-step undo; a second change
    /// overwrites it, so only one level can be reverted.
    /// </summary>
    private int backupLayerBackup;

    public int LayerBackup { get => layerBackup; set => layerBackup = value; }
    /// <summary>
    /// Destroyed transforms compare equal to null in Unity, so this purges them and then returns
    /// the same list instance, not a copy.
    /// </summary>
    public List<Transform> Children
    {
        get
        {
            children.RemoveAll(delegate (Transform ch)
            {
                return (ch == null);
            });
            return children;
        }
    }

    private IMovable movable;
    /// <summary>
    /// Cached on the first non-null lookup; while nothing is found, each read repeats the upward
    /// search.
    /// </summary>
    public IMovable Movable
    {
        get
        {
            if (movable == null)
            {
                movable = TryGetComponent<IMovable>(gameObject);
            }
            return movable;
        }
    }

    /// <summary>
    /// Snapshots the layer into both backup fields, the transform parent and the direct transform
    /// children; reset true discards an earlier snapshot.
    /// </summary>
    public void Init(bool reset)
    {
        if (reset)
        {
            init = false;
        }
        if (!init)
        {
            layerBackup = gameObject.layer;
            backupLayerBackup = gameObject.layer;
            parent = transform.parent;
            children = new List<Transform>();
            foreach (Transform child in transform)
            {
                children.Add(child);
            }
            init = true;
        }
    }

    /// <summary>
    /// A null target is ignored. When the target differs from the recorded parent, Detach first
    /// removes this object from the old parent's list. Reattaching to the same parent skips that
    /// step and only re-adds this object to the list if it is missing.
    /// </summary>
    public void Attach(Transform to)
    {
        if (to != null)
        {
            if (parent != to)
            {
                Detach();
            }
            // SetParent with one argument keeps the world pose.
            transform.SetParent(to);
            parent = to;

            // 親と相互に参照する
            MovableBackup parentMv = parent.gameObject.GetComponent<MovableBackup>();
            if (parentMv != null && !parentMv.children.Contains(this.transform))
            {
                parentMv.children.Add(this.transform);
            }
        }
    }

    /// <summary>
    /// Only the record changes: the transform stays under its current Unity parent.
    /// </summary>
    public void Detach()
    {
        if (parent != null)
        {
            MovableBackup parentmv = parent.gameObject.GetComponent<MovableBackup>();
            if (parentmv != null)
            {
                parentmv.children.Remove(transform);
            }
            parent = null;
        }
    }

    public void DetachChildren()
    {
        // Iterates a copy because each Detach removes an entry from this list; every recorded
        // child must carry a MovableBackup or this throws.
        foreach (var child in Children.ToList())
        {
            child.GetComponent<MovableBackup>().Detach();
        }
    }

    public bool IsAttached()
    {
        return parent != null;
    }

    /// <summary>
    /// With a null argument this is true when the object is detached.
    /// </summary>
    public bool IsAttached(Transform to)
    {
        return parent == to;
    }

    // 再帰探索して、循環参照しないならOK.
    public bool CanBeAttached(Transform to)
    {
        // すでに親子関係にあるなら却下
        if (IsAttached(to) || to == this.transform)
        {
            return false;
        }

        // 親候補がいないならOK
        if (to == null)
        {
            return true;
        }

        // 祖先探索 → 親が自分ならダメ
        MovableBackup attachCandidateMv = to.GetComponent<MovableBackup>();
        // Walks up from the candidate through recorded parents, each step moving to the parent's
        // MovableBackup, so the walk stops at the first ancestor without one or without a recorded
        // parent. Example: candidate A, A's parent B, B's parent this object: B is checked, then
        // this object, and the method returns false.
        Transform ancestor = attachCandidateMv != null ? attachCandidateMv.parent : null;
        while (attachCandidateMv != null && ancestor != null)
        {
            if (ancestor == this.transform)
            {
                return false;
            }

            attachCandidateMv = attachCandidateMv.parent != null ? attachCandidateMv.parent.GetComponent<MovableBackup>() : null;
            ancestor = attachCandidateMv != null ? attachCandidateMv.transform : null;
        }

        // The second walk starts at this object's own recorded parent and climbs, rejecting any
        // target that already sits above this object.
        Transform descendant = parent;
        MovableBackup descendantMv = null;
        if (descendant != null)
        {
            descendantMv = descendant.GetComponent<MovableBackup>();
        }
        while (descendantMv != null && descendant != null)
        {
            if (descendant == to)
            {
                return false;
            }

            descendantMv = descendantMv.parent != null ? descendantMv.parent.GetComponent<MovableBackup>() : null;
            descendant = descendantMv != null ? descendantMv.transform : null;
        }

        // 到達しなくなったし、正当
        return true;
    }

    /// <summary>
    /// The exclusion list only keeps this object's own layer; recursion into recorded children
    /// still happens. Example: with notWhenThis {5}, an object on layer 5 stays on 5 while its
    /// child on layer 0 gets the new layer.
    /// </summary>
    public void SetLayer(int layer, int[] notWhenThis = null, bool changeChildren = true)
    {
        bool changeThis = true;
        if (notWhenThis != null)
        {
            for (int i = 0; i < notWhenThis.Length; i++)
            {
                if (gameObject.layer == notWhenThis[i])
                {
                    changeThis = false;
                    break;
                }
            }
        }

        if (changeThis)
        {
            gameObject.layer = layer;
        }

        if (changeChildren)
        {
            // Children are called with changeChildren left true, so the whole recorded subtree is
            // visited.
            foreach (Transform child in Children)
            {
                child.GetComponent<MovableBackup>().SetLayer(layer, notWhenThis);
            }
        }
    }

    /// <summary>
    /// Restores every object in the recorded subtree to its own layerBackup, ignoring any
    /// exclusions used by SetLayer.
    /// </summary>
    public void RevertLayer()
    {
        gameObject.layer = layerBackup;
        foreach (Transform child in Children)
        {
            child.GetComponent<MovableBackup>().RevertLayer();
        }
    }

    /// <summary>
    /// Unlike SetLayer, this reaches only direct recorded children, not grandchildren; each
    /// target's old layerBackup is kept in backupLayerBackup.
    /// </summary>
    public void ChangeBackupLayer(int layer, bool childrenToo = true)
    {
        MovableBackup me = gameObject.GetComponent<MovableBackup>();
        if (me != null)
        {
            me.backupLayerBackup = me.layerBackup;
            me.layerBackup = layer;
        }

        if (childrenToo)
        {
            foreach (Transform child in Children)
            {
                MovableBackup movChild = child.GetComponent<MovableBackup>();
                movChild.backupLayerBackup = movChild.layerBackup;
                movChild.layerBackup = layer;
            }
        }
    }

    /// <summary>
    /// Undoes ChangeBackupLayer on this object and its direct children; children are included
    /// whatever childrenToo was.
    /// </summary>
    public void RevertBackupLayer()
    {
        MovableBackup me = gameObject.GetComponent<MovableBackup>();
        if (me != null)
        {
            me.layerBackup = me.backupLayerBackup;
        }

        foreach (Transform child in Children)
        {
            MovableBackup movChild = child.GetComponent<MovableBackup>();
            movChild.layerBackup = movChild.backupLayerBackup;
        }
    }

    /// <summary>
    /// Pre-order: the action runs on this object before descending into each recorded child.
    /// </summary>
    public void DoRecursive(Action<GameObject> action)
    {
        action(gameObject);
        foreach (Transform child in Children)
        {
            child.GetComponent<MovableBackup>().DoRecursive(action);
        }
    }

    /// <summary>
    /// These overloads do nothing, or return false, when the object has no MovableBackup.
    /// </summary>
    public static bool IsAttached(MonoBehaviour c, Transform to)
    {
        MovableBackup mv = c.GetComponent<MovableBackup>();
        if (mv != null)
        {
            return mv.IsAttached(to);
        }
        return false;
    }
    public static void Attach(MonoBehaviour c, Transform to)
    {
        MovableBackup mv = c.GetComponent<MovableBackup>();
        if (mv != null)
        {
            mv.Attach(to);
        }
    }
    public static void Detach(MonoBehaviour c)
    {
        MovableBackup mv = c.GetComponent<MovableBackup>();
        if (mv != null)
        {
            mv.Detach();
        }
    }

    public static void Attach(GameObject c, Transform to)
    {
        MovableBackup mv = c.GetComponent<MovableBackup>();
        if (mv != null)
        {
            mv.Attach(to);
        }
    }

    public static void Detach(GameObject c)
    {
        MovableBackup mv = c.GetComponent<MovableBackup>();
        if (mv != null)
        {
            mv.Detach();
        }
    }

    /// <summary>
    /// The component is reached through the movable's PhysicsController rather than GetComponent;
    /// with no extra arguments, params supplies an empty array, so no layer is excluded.
    /// </summary>
    public static void SetLayer(IMovable movable, int layer, params int[] notWhenThis)
    {
        MovableBackup mv = movable.PhysicsController.MovableBackup;
        if (mv != null)
        {
            mv.SetLayer(layer, notWhenThis);
        }
    }

    public static void RevertLayer(IMovable movable)
    {
        MovableBackup mv = movable.PhysicsController.MovableBackup;
        if (mv != null)
        {
            mv.RevertLayer();
        }
    }

    /// <summary>
    /// Same effect as ChangeBackupLayer with childrenToo true, applied to the PhysicsController's
    /// component.
    /// </summary>
    public static void ChangeBackupLayer(IMovable movable, int layer)
    {
        MovableBackup mv = movable.PhysicsController.MovableBackup;
        if (mv != null)
        {
            mv.backupLayerBackup = mv.layerBackup;
            mv.layerBackup = layer;

            foreach (Transform child in mv.Children)
            {
                MovableBackup movChild = child.GetComponent<MovableBackup>();
                movChild.backupLayerBackup = movChild.layerBackup;
                movChild.layerBackup = layer;
            }
        }
    }

    public static void RevertBackupLayer(IMovable movable)
    {
        MovableBackup mv = movable.PhysicsController.MovableBackup;
        if (mv != null)
        {
            mv.layerBackup = mv.backupLayerBackup;

            foreach (Transform child in mv.Children)
            {
                MovableBackup movChild = child.GetComponent<MovableBackup>();
                movChild.layerBackup = movChild.backupLayerBackup;
            }
        }
    }

    /// <summary>
    /// Each component handed to the callback runs Init(reset), so reset true takes a fresh snapshot
    /// even on components that were already initialised.
    /// </summary>
    public static void AddBackup(GameObject gameObject, bool reset = false)
    {
        gameObject.AddComponentRecursive<MovableBackup>(delegate (MovableBackup c)
        {
            c.Init(reset);
        });
    }

    public static void NullMovableParents(IMovable movable)
    {
        // Clears only the Unity parent; the recorded parent stays, and CollapseMovable later
        // reparents to it.
        foreach (Transform t in movable.NullParentWhenInHand.ToList())
        {
            t.parent = null;
        }
    }

    public static void CollapseMovable(IMovable movable)
    {
        if (movable == null)
        {
            return;
        }
        // Reparents each listed transform to its recorded parent while keeping its world pose;
        // transforms without a MovableBackup stay where they are.
        foreach (Transform t in movable.NullParentWhenInHand.ToList())
        {
            MovableBackup mv = t.GetComponent<MovableBackup>();
            if (mv != null)
            {
                t.SetParent(mv.parent, true);
            }
        }
    }

    /// <summary>
    /// Results come in pre-order, starting with go itself.
    /// </summary>
    public static List<T> GetComponentsInChildern<T>(GameObject go) where T : Component
    {
        List<T> l = new List<T>();
        _GetComponents(l, go);
        return l;
    }
    private static void _GetComponents<T>(List<T> addHere, GameObject go) where T:Component
    {
        T result = go.GetComponent<T>();
        if (result != null)
        {
            addHere.Add(result);
        }
        // Objects with a MovableBackup are traversed by recorded children, so an object that is
        // recorded but moved elsewhere in the transform tree is still found; objects without one
        // fall back to transform children.
        MovableBackup mv = go.GetComponent<MovableBackup>();
        if (mv != null)
        {
            foreach (Transform tr in mv.Children)
            {
                _GetComponents(addHere, tr.gameObject);
            }
        }
        else
        {
            foreach (Transform tr in go.transform)
            {
                _GetComponents(addHere, tr.gameObject);
            }
        }
    }

    /// <summary>
    /// Climbs from go until a component is found, returning default when the top is reached. A
    /// MovableBackup with no recorded parent ends the climb even if the transform still has a Unity
    /// parent.
    /// </summary>
    public static T TryGetComponent<T>(GameObject go)
    {
        T result = default(T);
        do
        {
            result = go.GetComponent<T>();
            if (result != null)
            {
                break;
            }
            lb = go.GetComponent<MovableBackup>();
            if (lb != null)
            {
                if (lb.parent != null)
                {
                    go = lb.parent.gameObject;
                }
                else
                {
                    go = null;
                }
            }
            else
            {
                if (go.transform.parent != null)
                {
                    go = go.transform.parent.gameObject;
                }
                else
                {
                    go = null;
                }
            }
        } while (go != null);
        return result;
    }

    [ContextMenu("Add movablebackup to children")]
    public void AddMovablebackToChildren()
    {
        foreach (Transform child in gameObject.transform)
        {
            MovableBackup mv = child.gameObject.GetComponent<MovableBackup>();
            if (mv == null)
            {
                MovableBackup newMv = child.gameObject.AddComponent<MovableBackup>();
                newMv.layerBackup = layerBackup;
                newMv.parent = gameObject.transform;
            }
        }
    }

    [ContextMenu("Set same layer to children")]
    public void SetSameLayerToChildren()
    {
        foreach (Transform child in gameObject.transform)
        {
            MovableBackup mv = child.gameObject.GetComponent<MovableBackup>();
            if (mv == null)
            {
                mv = child.gameObject.AddComponent<MovableBackup>();
                mv.parent = gameObject.transform;
            }
            mv.layerBackup = layerBackup;
            mv.SetSameLayerToChildren();
        }
    }

    [ContextMenu("Set layer from gameobject")]
    public void SetLayerFromGameobject()
    {
        MovableBackup mv = gameObject.GetComponent<MovableBackup>();
        if (mv != null)
        {
            mv.layerBackup = gameObject.layer;
        }
    }

    [ContextMenu("FindChildren")]
    public void FindChildren()
    {
        SetValues(transform, true);
    }

    /// <summary>
    /// Rebuilds the record for value from the live transform tree: layerBackup from the current
    /// layer, children from the direct transform children, and parent from transform.parent. With
    /// recursive true it repeats this for every descendant.
    /// </summary>
    private void SetValues(Transform value, bool recursive = false)
    {
        if (value == null)
        {
            return;
        }

        MovableBackup mv = value.GetComponent<MovableBackup>();
        if (mv == null)
        {
            mv = value.gameObject.AddComponent<MovableBackup>();
        }
        mv.layerBackup = value.gameObject.layer;
        if (mv != null)
        {
            mv.children = new List<Transform>();
            mv.children.Clear();
            foreach (Transform child in value)
            {
                if (!mv.children.Contains(child))
                {
                    mv.children.Add(child);
                }
            }
            mv.parent = mv.transform.parent;
        }
        if (recursive)
        {
            foreach (Transform child in value)
            {
                SetValues(child, true);
            }
        }
    }
}
