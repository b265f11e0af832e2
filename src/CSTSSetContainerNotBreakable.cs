/*
 * Clears CanBreak on the PhysicsController of every Container found in the scene.
 */
using UnityEngine;

public class CSTSSetContainerNotBreakable : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int containerId;

    public void Apply()
    {
        var containers = FindObjectsOfType<Container>();

        foreach (var container in containers)
        {
            container.PhysicsController.CanBreak = false;
        }
    }
}
