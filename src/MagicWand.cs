/*
 * A movable tool that, while it is the player's held object and the game is not paused, resets all
 * painted materials and destroys all fractured objects when the alternate click is pressed.
 */
using UnityEngine;
using LanleTix;

public class MagicWand : MovableTool
{
    public MagicWand()
    { }
    public override void Update()
    {
        base.Update();

		if (Player.Me.ActiveMovable != null && Player.Me.ActiveMovable.gameObject == gameObject && !GameManager.Paused && JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH))
		{
			ClearKitchen();
		}
	}

	private void ClearKitchen()
	{
		Singleton<PaintManager>.Me.ResetAllMaterials();
		Singleton<StandsManager>.Me.DestroyAllFracturedObject();
	}
}
