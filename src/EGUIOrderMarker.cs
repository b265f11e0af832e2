/*
 * Order marker that counts up once shown and displays the time as minutes and seconds. Clicking it
 * removes it and tells EnviroGUI.Me to drop the order.
 */
using UnityEngine;
using UnityEngine.UI;

public class EGUIOrderMarker : EGUIMarker
{
    [SerializeField]
    private Text time;

    private bool active;

    private float passedTime;

    public void Show()
    {
        active = true;
        // A higher minimum scale keeps a shown order marker larger when the camera is close.
        minScale = 0.5f;
    }

    protected override void Update()
    {
        base.Update();
        if(active)
        {
            passedTime += Time.deltaTime;
        }
        time.text = EGUIMarker.SecondsToTimeString(passedTime);
    }

    public override void Click()
    {
        Remove();
    }

    public override void Remove()
    {
        base.Remove();
        EnviroGUI.Me.RemoveOrder(this);
    }
}
