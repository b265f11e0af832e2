/*
 * Marker variant with serialized progress circle and fault text slots; its update only runs the
 * base marker update.
 */
using UnityEngine;
using UnityEngine.UI;

public class EGUIBrokenMarker : EGUIMarker
{
    [SerializeField]
    private Image progressCircle;

    [SerializeField]
    private Text faultText;

    [SerializeField] 
    protected override void Update()
    {
        base.Update();
    }
}
