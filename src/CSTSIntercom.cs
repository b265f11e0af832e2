/*
 * Hands its list of communicates to the kitchen intercom for display; CSTSSetIntercomParams can
 * edit the entries' text parameters beforehand.
 */
using System.Collections.Generic;
using UnityEngine;

public class CSTSIntercom : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    public List<IntercomCommunicate> communicates;
    
    [SerializeField]
    private bool atFinale;

    public bool AtFinale { get => atFinale; set => atFinale = value;}

    public void Apply()
    {
        GUIKitchen.Me.intercom.ShowCommunicates(communicates);
    }
}
