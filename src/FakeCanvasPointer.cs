/*
 * Simulates a mouse pointer over one canvas for a given screen position. Update is meant to run
 * once per frame. It raycasts the GraphicRaycaster and sends enter events to new hovers, click
 * events to Buttons on the "LeftClick" press, and exit events to objects no longer hovered. It
 * drives vertical scrolling of ScrollRects under non-selectable elements. The previous hover list
 * is kept between calls to tell new hovers from old ones.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FakeCanvasPointer
{
    public GraphicRaycaster raycaster;
    protected List<GameObject> previousHovered = new List<GameObject>();

    /// <summary>
    /// Static, so it is shared by every pointer instance and holds the trigger value seen by the
    /// last ControlVerticalScroll call.
    /// </summary>
    private static float lastLeftTriggerValue = 0;

    public FakeCanvasPointer(GraphicRaycaster raycaster)
    {
        this.raycaster = raycaster;
    }

    public bool CanScroll { get; private set; }

    public void Update(Vector2 position)
    {
        // Becomes true only if a scroll rect was actually driven during this call.
        CanScroll = false;
        PointerEventData pointer = new PointerEventData(GUIKitchen.Me.eventSystem);
        pointer.button = PointerEventData.InputButton.Left;
        pointer.position = position;

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        // With no raycaster the method returns early: CanScroll stays false and previousHovered is
        // left untouched.
        if (raycaster == null)
            return;
        raycaster.Raycast(pointer, raycastResults);
        List<GameObject> hovered = new List<GameObject>();
        List<ScrollRect> scrolled = new List<ScrollRect>();
        foreach (var rcresult in raycastResults)
        {
            if (rcresult.gameObject == null)
                continue;
            // Results after a "TutorialBlocker" are ignored, and the blocker itself is not counted
            // as hovered.
            if (rcresult.gameObject.CompareTag("TutorialBlocker"))
                break;
            hovered.Add(rcresult.gameObject);

            Selectable selectable = rcresult.gameObject.GetComponent<Selectable>();
            EventTrigger eventTrigger = rcresult.gameObject.GetComponent<EventTrigger>();

            // EventTrigger receives OnPointerEnter on every call while hovered, whereas Selectable
            // gets it only on the first call it is hovered.
            if (eventTrigger)
                eventTrigger.OnPointerEnter(pointer);
            if (selectable)
            {
                if (!previousHovered.Contains(rcresult.gameObject))
                    selectable.OnPointerEnter(pointer);
                if (selectable is Button && JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.BOTH))
                    (selectable as Button).OnPointerClick(pointer);
            }
            else
            {
                // The scrolled list lets each ScrollRect scroll at most once per call, even when
                // several of its children are hit. A scrollbar size below 1 means the content
                // overflows.
                ScrollRect scrollRect = rcresult.gameObject.GetComponentInParent<ScrollRect>();
                if (scrollRect && scrollRect.verticalScrollbar && scrollRect.verticalScrollbar.size < 1f && !scrolled.Contains(scrollRect))
                {
                    scrolled.Add(scrollRect);
                    CanScroll = true;
                    ControlVerticalScroll(scrollRect.verticalScrollbar);
                }
            }
        }

        foreach (var prew in previousHovered)
        {
            // The truth test skips hovered objects that were destroyed since the last call.
            if (prew && !hovered.Contains(prew))
            {
                EventTrigger eventTrigger = prew.GetComponent<EventTrigger>();
                if (eventTrigger)
                    eventTrigger.OnPointerExit(pointer);
                Selectable selectable = prew.GetComponent<Selectable>();
                if (selectable != null)
                    selectable.OnPointerExit(pointer);
            }
        }

        previousHovered.Clear();
        // The new list replaces the old one, so the next call compares against this call's hovers.
        previousHovered = hovered;
    }

    public static void ControlVerticalScroll(Scrollbar scroll)
    {
        // Returning on size 1 also keeps the scroll factor below from dividing by zero.
        if (!scroll.isActiveAndEnabled || scroll.size == 1f)
            return;

        float mouseScollWheelValue = JoyfulInput.GetAxis("Mouse ScrollWheel", InputLibraryType.KEYBOARD);
        float leftJoyStickYValue = JoyfulInput.GetAxis("LeftTrigger", InputLibraryType.JOYSTICK);
        // For example, size 0.5 gives factor 2. A wheel value of 0.1 then adds 0.1*2*0.2 = 0.04,
        // and a trigger value of 0.5 subtracts 0.5*2*0.02 = 0.02.
        float scrollFactor = 1.0f / (1.0f - scroll.size);

        if (JoyfulInput.IsJoystickControl)
        {
            scroll.value -= leftJoyStickYValue * scrollFactor * 0.02f;
            // Wraps to the top: when already at the bottom, a fresh trigger press from 0 past 0.05
            // jumps the value to 1.
            if (scroll.value <= 0f && lastLeftTriggerValue == 0f && leftJoyStickYValue > 0.05f)
                scroll.value = 1f;
        }
        else
            scroll.value += mouseScollWheelValue * scrollFactor * .2f;

        lastLeftTriggerValue = leftJoyStickYValue;
    }
}
