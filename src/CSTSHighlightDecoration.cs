/*
 * Sets the highlight on the decoration choice button whose decoration ID equals decorationID.
 * First throws when no such button exists, so the button must be active in the scene.
 */
using System.Linq;
using UnityEngine;

public class CSTSHighlightDecoration : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    public int decorationID;

    public bool on;

    public bool atFinale;

    public bool AtFinale => atFinale;
    
    public void Apply()
    {
        var button = FindObjectsOfType<ScreenGUIButtonOfDecorationChoice>().Where(x => x.Decoration.ID == decorationID).First();
        button.SetHighlight(on);
    }
}
