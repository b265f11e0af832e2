/*
 * Links indexed objects into a vertical chain for UI navigation. Setting Previous or Next stores
 * the neighbour and writes its Selectable as this object's up or down navigation target. Setting
 * null clears that target.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class IndexedNavigableGameObject : IndexedGameObject
{
    private IndexedNavigableGameObject _prev;
    private IndexedNavigableGameObject _next;

    public IndexedNavigableGameObject Previous
    {
        get => _prev;
        set
        {
            _prev = value;
            var ss = GetComponent<Selectable>();
            var nav = ss.navigation;
            nav.selectOnUp = value != null ? value.GetComponent<Selectable>() : null;
            // Navigation is a struct, so the changed copy must be assigned back or the change is
            // lost.
            ss.navigation = nav;
        }
    }

    public IndexedNavigableGameObject Next
    {
        get => _next;
        set
        {
            _next = value;
            var ss = GetComponent<Selectable>();
            var nav = ss.navigation;
            nav.selectOnDown = value != null ? value.GetComponent<Selectable>() : null;
            ss.navigation = nav;
        }
    }
}
