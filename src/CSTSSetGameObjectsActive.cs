/*
 * Activates every object in gameObjectsToEnable, then deactivates every one in
 * gameObjectsToDisable, so an object listed in both ends up inactive.
 */
using UnityEngine;

public class CSTSSetGameObjectsActive: MonoBehaviour, ICookSchoolTaskSetupElement
{
    public GameObject[] gameObjectsToEnable;
    
    public GameObject[] gameObjectsToDisable;
    
    public void Apply()
    {
        foreach (var go in gameObjectsToEnable)
        {
            go.SetActive(true);
        }

        foreach (var go in gameObjectsToDisable)
        {
            go.SetActive(false);
        }
    }
}
