/*
 * Steps joystick selection through a list of indexed elements with the d-pad, and animates a
 * scrollbar toward the selected element's position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIScrollWindow : MonoBehaviour
{
    [SerializeField] private Scrollbar scroll;
    /// <summary>
    /// Each scroll request increments this ID. An older ScrollMove stops once its ID is no longer
    /// current, so only the newest animation moves the bar.
    /// </summary>
    private ulong currentScrollInterpolationID;
    private int previusSelectedIndex = -1;

    private IEnumerator ScrollMove(ulong id, float newValue)
    {
        float startScrollValue = scroll.value;
        float progress = 0f;
        while (currentScrollInterpolationID == id && progress < 1f)
        {
            // Progress grows by 5 per second, so each move takes about 0.2 s whatever the
            // distance.
            progress += Time.deltaTime * 5f;
            if (progress > 1f) progress = 1f;
            scroll.value = Mathf.Lerp(startScrollValue, newValue, progress);
            yield return null;
        }
    }

    private void JoystickUpdate(List<IndexedGameObject> spawnedElements)
    {
        if (JoyfulInput.IsJoystickControl)
        {
            GameObject currentSelectedObject = GUIKitchen.Me.eventSystem.currentSelectedGameObject;
            var selectedElement = currentSelectedObject ? currentSelectedObject.GetComponent<IndexedGameObject>() : null;
            if (selectedElement)
            {
                int index = selectedElement.Index;

                // The bounds checks keep selection inside the list. If Down and Up arrive
                // together, Down wins.
                if (index < spawnedElements.Count - 1 && KitchenInput.Me.dPad.GetKeyDown(DPadKey.Down))
                {  
                    spawnedElements[index + 1].GetComponent<Selectable>().Select();
                }
                else if (index > 0 && KitchenInput.Me.dPad.GetKeyDown(DPadKey.Up))
                {
                    spawnedElements[index - 1].GetComponent<Selectable>().Select();
                }

                // Scrolls only when the selection has changed since the last call.
                if (previusSelectedIndex != selectedElement.Index)
                {
                    scrollToIndex(selectedElement.Index, spawnedElements);
                }

                previusSelectedIndex = selectedElement.Index;
            }
        }
    }

    private void scrollToIndex(int i, List<IndexedGameObject> spawnedElements)
    {
        // The index maps onto 0..1 and is then inverted. For example, index 1 of 5 gives 0.25 and
        // a target of 0.75, and a list of one element or fewer targets 1.
        float scroll_value = spawnedElements.Count <= 1 ? 0f : (float) i / (float) (spawnedElements.Count - 1);
        StartCoroutine(ScrollMove(++currentScrollInterpolationID, 1f - scroll_value));
    }
}
