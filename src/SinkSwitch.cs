/*
 * A Door that passes SinkWater.ChangeWaterStartPoint as the completion callback, ignoring the
 * caller's callback.
 */
using UnityEngine;

public class SinkSwitch : Door
{
    [SerializeField]
    private SinkWater sinkWater;
    protected override void Open(System.Action onComplete = null)
    {
        base.Open(sinkWater.ChangeWaterStartPoint);
    }
    protected override void Close(System.Action onRotateEnd = null)
    {
        base.Close(sinkWater.ChangeWaterStartPoint);
    }
}
