/*
 * A clickable button that, on left click, fills its frier with oil when Fill is set and drains it
 * otherwise.
 */
using UnityEngine;

public class FrierButton : Clickable
{
    [SerializeField]
    private FrierHeater thisFrier;

    [Header("FrierButton")]
    [SerializeField] public bool Fill;

    public FrierButton()
    {
        Fill = true;
    }

    public override void OnLeftClick()
    {
        base.OnLeftClick();

        if (Fill)
        {
            thisFrier.StartFillingByOil();
        }
        else
        {
            thisFrier.StartDumping();
        }
    }
}
