/*
 * Knocks out chosen workstands by setting their DestructibleBase hit points to zero, and can run
 * either as a first-play setup step or as a cook school task step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CSTSDestroyWorkstands : MonoBehaviour, IFirstPlaySetupElement, ICookSchoolTaskSetupElement
{
    [SerializeField] private bool applyAfterLoad;
    
    public bool ApplyAfterLoad
    {
        get => applyAfterLoad;
        set => applyAfterLoad = value;
    }
    
    public List<int> standsToDestroy;
    
    /// <summary>
    /// Refilled from the scene on every Apply; stands that lack a DestructibleBase are left alone.
    /// </summary>
    private List<WorkStand> allWorkStands = new List<WorkStand>();

    public void Apply()
    {
        allWorkStands = FindObjectsOfType<WorkStand>().ToList();
        foreach (var ws in allWorkStands)
        {
            if (standsToDestroy.Contains(ws.id))
            {
                var db = ws.GetComponent<DestructibleBase>();
                if (db != null)
                {
                    db.CurrentHP = 0;
                }
            }
        }
    }
}
