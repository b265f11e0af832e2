/*
 * Apply turns off breaking for every active scene Container whose id equals containerId.
 */
using System.Linq;
using UnityEngine;

public class CSTSSetContainerNotBreakable : MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int containerId;

    public void Apply()
    {
        // Every match is changed, not just the first; if none match, nothing happens.
        var containers = FindObjectsOfType<Container>().Where(x => x.id == containerId);

        foreach (var container in containers)
        {
            container.PhysicsController.CanBreak = false;
        }
    }
}
