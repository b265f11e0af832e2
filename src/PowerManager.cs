/*
 * Keeps the objects whose IPossibleDependOnPower component reports DependOnPower and switches them
 * all off once through SwitchOffAndLock. The editor context command fills the GameObject list, and
 * Awake turns it into the interface list that the switch-off walks.
 */
using LanleTix;
using DG.Tweening;
using UnityEngine;
using System;
using System.Collections.Generic;

public class PowerManager : Singleton<PowerManager>
{
    public List<GameObject> DependOnPowerGameObjects = new List<GameObject>();

    List<IPossibleDependOnPower> DependOnPowerObjects = new List<IPossibleDependOnPower>();

    public bool Power = true;

    [ContextMenu("Load DependOnPowerList")]
    public void LoadDependOnPowerList()
    {
        // FindObjectsOfTypeAll also returns inactive objects and assets, and the list is not
        // cleared first, so repeated runs add entries again.
        var objectsToFindGO = UnityEngine.Object.FindObjectsOfTypeAll(typeof(GameObject));
        foreach (var go in objectsToFindGO)
        {
            var dependOnPowerInterface = ((GameObject)go).GetComponent<IPossibleDependOnPower>();

            if (dependOnPowerInterface != null && dependOnPowerInterface.DependOnPower)
            {
                DependOnPowerGameObjects.Add((GameObject)go);
            }
        }
        Debug.Log(objectsToFindGO.Length);
    }

    private void Awake()
    {
        if (DependOnPowerObjects == null || DependOnPowerObjects.Count == 0)
        {
            DependOnPowerObjects = new List<IPossibleDependOnPower>();
            foreach (var go in DependOnPowerGameObjects)
            {
                var dependOnPowerInterface = go.GetComponent<IPossibleDependOnPower>();
                if (dependOnPowerInterface == null)
                {
                    Debug.LogError("IPossibleDependOnPower is missing on DependOnPowerGameObjects");
                    // Stops at the first object lacking the component, so later entries are not
                    // registered.
                    return;
                }
                DependOnPowerObjects.Add(dependOnPowerInterface);
            }
        }

    }

    public void SwitchOffAndLock()
    {
        // Once power is off, further calls do nothing; nothing here sets Power back to true.
        if (!Power)
            return;

        foreach (IPossibleDependOnPower powerObject in DependOnPowerObjects)
        {
            powerObject.SwitchOff();
        }
        Power = false;
    }
}
