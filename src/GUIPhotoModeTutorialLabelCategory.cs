/*
 * Lists the control schemes under which this tutorial label stays shown.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIPhotoModeTutorialLabelCategory : MonoBehaviour
{
	public List<PhotoModeControlsScheme> schemes = new List<PhotoModeControlsScheme>() { PhotoModeControlsScheme.Common };
}
