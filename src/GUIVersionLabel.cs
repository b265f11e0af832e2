/*
 * Sets the attached Text at start to the platform type, then " v.", then the version.
 */
using UnityEngine;
using TelteVel;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class GUIVersionLabel : MonoBehaviour
{
	private void Start()
	{
		GetComponent<UnityEngine.UI.Text>().text = GamingPlatformManager.GetPlatformType().ToString() + " v." + VersionCheck.Version;
	}
}
