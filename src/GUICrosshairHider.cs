/*
 * Each frame, fades the crosshair out while a note is picked, any GUI or window is open, the menu
 * or photo mode is active, or a normal cursor is over a TV; otherwise fades it in.
 */
using UnityEngine;

public class GUICrosshairHider : MonoBehaviour 
{
	[SerializeField]
	private GUIFader fader;

	void Update () 
	{
		bool crosshairHidden = GUITrickNote.PickedNote != null || ScreenGUI.Me.IsActive || GUIGenericWindow.AnyWindowActive ||
			(TVUI.CursorIsOverAnyTV && GUIKitchen.Me.customCursors.CurrentCursor == CustomCursors.Types.Normal) || MainMenu.GameObject.activeSelf ||
			LanleTix.Singleton<PhotoModeEffects>.Me.PhotoModeEnabled;
		if (!crosshairHidden)
		{
			fader.FadeIn();
		}
		else
		{
			fader.FadeOut();
		}
	}
}
