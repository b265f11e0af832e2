/*
 * Restarts the RawImage's movie texture from its start whenever this object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPlay : MonoBehaviour {
	void OnEnable() {
		((MovieTexture)GetComponent<RawImage>().texture).Stop();
		((MovieTexture)GetComponent<RawImage>().texture).Play();
	}
}
