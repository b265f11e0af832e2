/*
 * Holds perkPanelID and on, and exposes atFinale as AtFinale; Apply performs no action.
 */
using UnityEngine;

public class CSTSHighlightPerk : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    public int perkPanelID;

    public bool on;

    public bool atFinale;

    public bool AtFinale => atFinale;
    
    public void Apply()
    {
    }
}
