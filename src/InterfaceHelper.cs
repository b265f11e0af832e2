using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds scene objects by an interface they implement, which FindObjectsOfType cannot do.
/// </summary>
public static class InterfaceHelper
{
    /// <summary>
    /// Every MonoBehaviour implementing T; with includeInactive, disabled and inactive ones too.
    /// </summary>
    public static List<T> FindObjects<T>(bool includeInactive)
    {
        MonoBehaviour[] behaviours = includeInactive
            ? Resources.FindObjectsOfTypeAll<MonoBehaviour>()
            : Object.FindObjectsOfType<MonoBehaviour>();

        List<T> result = new List<T>();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (behaviour is T)
            {
                result.Add((T)(object)behaviour);
            }
        }
        return result;
    }
}
