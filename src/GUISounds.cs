/*
 * Plays the UIClick sound through MasterAudio on each submit event it receives.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class GUISounds : InputEventReceiver
{
	public override void OnSubmit(GameObject o)
	{
        MasterAudio.PlaySound("UIClick");
    }
}
