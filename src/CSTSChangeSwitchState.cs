/*
 * Finds the first Clickable whose UniqueTutorialId matches switchUniqueId, treats it as a Switch
 * and sets its Mode to 1.
 */
using System.Linq;
using UnityEngine;

public class CSTSChangeSwitchState : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int switchUniqueId;
    
    public void Apply()
    {
        var allClickablesOnScene = FindObjectsOfType<Clickable>().ToArray();
        var targetClickable = allClickablesOnScene.Where(x => x.UniqueTutorialId == switchUniqueId).FirstOrDefault();
        var sw = targetClickable as Switch;
        sw.Mode = 1;
    }
}
