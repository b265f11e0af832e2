/*
 * Writes textParams into one communicate of a CSTSIntercom, picked by index; an out-of-range index
 * is logged with this object's path instead of throwing.
 */
using System;
using UnityEngine;

public class CSTSSetIntercomParams : MonoBehaviour, ICookSchoolTaskSetupElement
{
    [SerializeField] private CSTSIntercom targetIntercom;

    [SerializeField] private int targetCommunicate;

    public string[] textParams;
    
    public void Apply()
    {
        try
        {
            targetIntercom.communicates[targetCommunicate].textParams = textParams;
        }
        catch (ArgumentOutOfRangeException ex)
        {
            Debug.LogError(ex.Message + "\n" + gameObject.GetGameObjectPath());
        }
    }

    /// <summary>
    /// Replaces the stored parameters, which reach the intercom entry on the next Apply.
    /// </summary>
    public void SetTextParams(params string[] textParams)
    {
        this.textParams = textParams;
    }
}
