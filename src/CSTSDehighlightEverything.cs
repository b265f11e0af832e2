/*
 * Clears every highlight through CookSchoolManager.RemoveAllHighlights.
 */
using UnityEngine;

public class CSTSDehighlightEverything : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        CookSchoolManager.Me.RemoveAllHighlights();
    }
}
