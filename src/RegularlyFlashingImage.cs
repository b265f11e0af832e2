/*
 * Fades the Image's alpha back and forth between minimumAlpha and maximumAlpha every frame, at a
 * rate set by flashingSpeed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes an image flashing.
/// </summary>
[RequireComponent(typeof(Image))]
public class RegularlyFlashingImage : MonoBehaviour {
	public float maximumAlpha = 1f;
	public float minimumAlpha = 0f;
	public float flashingSpeed = 1f;

	private float timePassed;
	private Image img;

	void Start () {
		img = GetComponent<Image>();
	}

	void Update () {
		timePassed += Time.deltaTime;
		Color color = img.color;
		// Example: min 0.2, max 1, speed 2; after 0.5 s PingPong(1, 0.8) = 0.6, so alpha is 0.8.
		color.a = minimumAlpha + Mathf.PingPong(timePassed * flashingSpeed, maximumAlpha - minimumAlpha);
		img.color = color;
	}
}
