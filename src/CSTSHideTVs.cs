/*
 * Deactivates the uiObject of every TVDestruction that has one; TVs without a uiObject are
 * skipped.
 */
using UnityEngine;

public class CSTSHideTVs : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public void Apply()
    {
        foreach (var tv in FindObjectsOfType<TVDestruction>())
        {
            if (tv.uiObject)
            {
                tv.uiObject.SetActive(false);
            }
        }
    }
}
