/*
 * Activates the uiObject of every TVDestruction that has one, which undoes CSTSHideTVs.
 */
using UnityEngine;

public class CSTSShowTVs : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        foreach (var tv in FindObjectsOfType<TVDestruction>())
        {
            if (tv.uiObject)
            {
                tv.uiObject.SetActive(true);
            }
        }
    }
}
