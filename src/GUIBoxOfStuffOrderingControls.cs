/*
 * Keeps the sort-order buttons and the window's sort mode in step, with list position equal to the
 * SortMode value.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIBoxOfStuffOrderingControls : MonoBehaviour
{
    public GUIBoxOfStuff window;
    [SerializeField]
    List<SlidingOutButton> buttons;

    public void SetHighlight(GUIBoxOfStuff.SortMode mode)
    {
        // Relies on button order matching the enum order; a value with no button highlights
        // nothing.
        int index = (int)mode;
        SetHighlight(index);
    }

    public void SetHighlight(int index)
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].SetHighlighted(i == index);
        }
    }

    public void React(int index)
    {
        // Highlights first, then hands the mode to the window.
        SetHighlight(index);
        var mode = (GUIBoxOfStuff.SortMode)index;
        window.SetSortMode(mode);
    }
}
