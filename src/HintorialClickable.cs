/*
 * Lets a clicked object raise its hint; both buttons do the same.
 */
using UnityEngine;

public class HintorialClickable : MonoBehaviour
{
    public HintorialType type;
    public HintorialArgs args;

    public bool OnLeftClick()
    {
        return LanleTix.Singleton<Hintorial>.Me.Raise(this.type, this.args);
    }

    public bool OnRightClick()
    {
        return LanleTix.Singleton<Hintorial>.Me.Raise(this.type, this.args);
    }
}
