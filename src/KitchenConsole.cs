/*
 * Draws a single-line IMGUI text field while showGUI is set. On Return it runs "setactive" or
 * "send" commands on objects found by Utils.FindInactive, then hides itself and relocks the cursor
 * through Show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;


public class KitchenConsole : MonoBehaviour {

	private bool showGUI = false;
	string input = string.Empty;

	List<string> history = new List<string> ();

	void Update () {
		
	}

	void Show(bool show){
		this.showGUI = show;
		KitchenInput.Me.CursorLocked = !showGUI;
		KitchenInput.Me.CursorVisible = showGUI;
	}

	void OnGUI(){

		if (showGUI) {
			GUILayout.BeginHorizontal ();
			input = GUILayout.TextField (input, GUILayout.Width (500));

			var keyEvent = Event.current;
			if (keyEvent.keyCode == KeyCode.Return && keyEvent.isKey) {
				// Uses fixed offsets: "setactive " is ten characters, so index 10 is the flag and
				// the name starts at 12. For example, "setactive t Lamp" gives true for "Lamp",
				// and any flag other than "t" gives false.
				if (input.Contains ("setactive ") && input.Length >= 13) {
					var obj = Utils.FindInactive (input.Substring(12,input.Length - 12));
					var new_value = input.Substring(10, 1) == "t";
					if (obj != null) {
						obj.SetActive(new_value);
						this.Show(false);
					}
				}
				if (input.Contains ("send ")) {
					// "send Lamp Toggle" splits on spaces into the object name and message name,
					// so neither can contain a space.
					var input_parts = input.Split (' ');
					if (input_parts.Length >= 3) {
						var obj = Utils.FindInactive (input_parts [1]);
						if (obj != null) {
							obj.SendMessage (input_parts [2]);
							this.Show(false);
						}
					}

				}
			}

			GUILayout.EndHorizontal ();

		}
	}
}
