/*
 * Keeps a scrollbar following the gamepad selection in a list of indexed elements. After Init
 * supplies the element getter, the selection callback and the scrollbar, Update watches the event
 * system's selected object while joystick control is active. When the selected element's index
 * changes, it starts a smooth scroll to that index and reports the new element. If no valid
 * element is selected, it selects the first element unless RetakeControlCondition returns false.
 * Each scroll coroutine carries an ID, so a newer scroll stops older ones.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;

public class GUIScrollSelectionTracker<T> : MonoBehaviour where T : IndexedGameObject
{
    public bool RetakeControl;
    public Func<bool> RetakeControlCondition;

    /// <summary>
    /// Incremented for each scroll request; a running ScrollMove stops as soon as this no longer
    /// equals its own ID.
    /// </summary>
    private ulong currentScrollInterpolationID;

    [SerializeField]
    private Scrollbar Scroll;
    private Func<List<T>> ElementsGetter;
    private Action<T> NewSelectionAction;

    private bool initialized;

    /// <summary>
    /// -1 means no element is remembered, so the next valid selection always triggers a scroll and
    /// the selection action.
    /// </summary>
    private int previousSelectedIndex = -1;


    /// <summary>
    /// Returns true only when both the element getter and the scrollbar are non-null, and Update
    /// does nothing until then. Nothing resets initialized, so a later call with nulls leaves it
    /// true.
    /// </summary>
    public bool Init(Func<List<T>> elementsGetter, Action<T> newSelectionAction, Scrollbar scroll)
    {
        ElementsGetter = elementsGetter;
        NewSelectionAction = newSelectionAction;
        Scroll = scroll;

        if (ElementsGetter != null && Scroll != null)
            initialized = true;

        return initialized;
    }

    private void Update()
    {
        if (!initialized)
            return;
        if (JoyfulInput.IsJoystickControl)
        {
            GameObject currentSelected = GUIKitchen.Me.eventSystem.currentSelectedGameObject;

            // GetComponentInParent lets a selected child object resolve to the element that
            // contains it.
            T selected = currentSelected ? currentSelected.GetComponentInParent<T>() : null;
            if (selected && selected.isActiveAndEnabled)
            {
                if (previousSelectedIndex != selected.Index)
                {
                    scrollToIndex(selected.Index);
                    if (NewSelectionAction != null)
                        NewSelectionAction(selected);
                }
                
                previousSelectedIndex = selected.Index;
            }
            else if (ElementsGetter().Count > 0)
            {
                // A null condition means the first element is always reselected.
                if (RetakeControlCondition == null || (RetakeControlCondition != null && RetakeControlCondition()))
                    GUIKitchen.Me.eventSystem.SetSelectedGameObject(ElementsGetter()[0].gameObject);
            }
        }
    }

    /// <summary>
    /// Scrolls again to the last remembered index, using the element count at the time of the call.
    /// </summary>
    public void RefreshScroll()
    {
        scrollToIndex(previousSelectedIndex);
    }

    private void scrollToIndex(int i)
    {
        float scrollPos = PresentationUtils.GetNormalizedPositionOnListScroll(i, ElementsGetter().Count);

        // Pre-incrementing gives this coroutine a fresh ID, so any earlier ScrollMove exits on its
        // next frame.
        StartCoroutine(ScrollMove(++currentScrollInterpolationID, scrollPos));
    }

    private IEnumerator ScrollMove(ulong id, float newValue)
    {
        float startScrollValue = Scroll.value;
        float progress = 0f;

        while (currentScrollInterpolationID == id && progress < 1f)
        {
            // Unscaled time keeps the scroll moving while time is paused; at rate 5 the move takes
            // about 0.2 seconds.
            progress += Time.unscaledDeltaTime * 5;
            if (progress > 1f)
                progress = 1f;

            Scroll.value = Mathf.Lerp(startScrollValue, newValue, progress);

            yield return null;
        }
    }
    //NOTE: This only sets previously selected thing to -1. Next time it will be set as last selected.
    public void NegatePreviousSelected()
    {
        previousSelectedIndex = -1;
    }
}
