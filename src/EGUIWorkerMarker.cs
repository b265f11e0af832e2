/*
 * Marker placed 0.4 units above a container. Each frame it moves to its parent's position plus its
 * offset, so it follows the container as it moves.
 */
using UnityEngine;
using UnityEngine.UI;

public class EGUIWorkerMarker : EGUIMarker
{
    [SerializeField] private Image progressCircle;

    public void ShowOver(Container c)
    {
        ShowOver(c.transform, new Vector3(0f, 0.4f, 0f));
    }

    protected override void Update()
    {
        base.Update();

        if (parent)
            transform.position = parent.position + offset;
    }
}
