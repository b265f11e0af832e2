/*
 * Screenshot preview dialog. Show locks the photo camera and displays the texture as a sprite. On
 * a joystick, LeftClick saves and Throw closes. Hide unlocks the camera, deactivates the dialog
 * and clears WaitingForScreenshotAction.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIPhotoModeScreenshotDialog : MonoBehaviour
{
	private Texture2D texture;

	[SerializeField]
	private Image image;

	public void Show(Texture2D tex)
	{
		LanleTix.Singleton<KitchenInput>.Me.PhotoCamera.isLocked = true;
		texture = tex;
		// The sprite covers the whole texture, with its pivot at the bottom-left corner.
		image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
		gameObject.SetActive(true);
	}

	private void Update()
	{
		// Update runs only while the dialog object is active, that is, between Show and Hide.
		if (JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK))
			SavePressed();
		
		if (JoyfulInput.GetButtonDown("Throw", InputLibraryType.JOYSTICK))
			ClosePressed();
	}

	public void Hide()
	{
		LanleTix.Singleton<KitchenInput>.Me.PhotoCamera.isLocked = false;
		gameObject.SetActive(false);
		LanleTix.Singleton<PhotoModeEffects>.Me.WaitingForScreenshotAction = false;
	}

	public void ClosePressed()
	{
		Hide();
	}

	public void SavePressed()
	{
		Save();
	}

	public void Save()
	{
		// The stored texture from the last Show is what gets saved.
		PhotoModeEffects.SaveScreenshot(texture);
		Hide();
		LanleTix.Singleton<PhotoModeEffects>.Me.WaitingForScreenshotAction = false;
	}
}
