/*
 * Calls GameManager.NextDay, and exposes the serialized atFinale flag through AtFinale.
 */
using UnityEngine;

public class CSTSEndDay : MonoBehaviour, ICookSchoolTaskSetupOrFinaleElement, ICookSchoolTaskSetupElement
{
    [SerializeField] private bool atFinale;
    
    public bool AtFinale => atFinale;

    public void Apply()
    {
        LanleTix.Singleton<GameManager>.Me.NextDay();
    }
}
