/*
 * Turns the highlight of box-of-stuff buttons labelled itemID on or off; with blockOthers set,
 * only those buttons are left clickable.
 */
using UnityEngine;

public class CSTSHighlightBoxOfStuffItem : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public string itemID;

    public bool on;

    public bool blockOthers;

    public void Apply()
    {
        foreach (var btn in FindObjectsOfType<GUIBoxOfStuffButton>())
        {
            // Without blockOthers, every button keeps the interactable state it already had.
            if (blockOthers)
            {
                if (btn.LabelID != itemID)
                {
                    btn.button.interactable = false;
                }
                else
                {
                    btn.button.interactable = true;
                }
            }

            if (btn.LabelID == itemID)
            {
                btn.Highlight(on);
            }
        }
    }
}
