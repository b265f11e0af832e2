/*
 * Reads keypad keys each frame. Minus and plus lower or raise both mouse-look sensitivities by 0.1
 * per press, with no clamping, so ten presses of minus from 1.0 reach 0. Keypad 7, 8, 9, 4, 5 and
 * 6 call OnLeftClick on the six assigned Switch fields.
 */
using UnityEngine;

public class TrashSettings : MonoBehaviour
{
	public Switch l0;

	public Switch l1;

	public Switch granary;

	public Switch l2;

	public Switch l3;

	public Switch lmain;

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.KeypadMinus))
		{
			Player.Me.m_MouseLook.XSensitivity -= 0.1f;
			Player.Me.m_MouseLook.YSensitivity -= 0.1f;
		}
		if (Input.GetKeyDown(KeyCode.KeypadPlus))
		{
			Player.Me.m_MouseLook.XSensitivity += 0.1f;
			Player.Me.m_MouseLook.YSensitivity += 0.1f;
		}
		if (Input.GetKeyDown(KeyCode.Keypad7))
		{
			l0.OnLeftClick();
		}
		if (Input.GetKeyDown(KeyCode.Keypad8))
		{
			l1.OnLeftClick();
		}
		if (Input.GetKeyDown(KeyCode.Keypad9))
		{
			granary.OnLeftClick();
		}
		if (Input.GetKeyDown(KeyCode.Keypad4))
		{
			l2.OnLeftClick();
		}
		if (Input.GetKeyDown(KeyCode.Keypad5))
		{
			l3.OnLeftClick();
		}
		if (Input.GetKeyDown(KeyCode.Keypad6))
		{
			lmain.OnLeftClick();
		}
	}
}
