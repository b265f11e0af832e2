/*
 * Keeps a Slider and a source Scrollbar in step through their onValueChanged listeners, copying in
 * one or both directions as the serialized flags choose. The updating flag swallows the echo from
 * the other listener and is cleared in LateUpdate, so at most one transfer happens each frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transfers a scrollbar's value to a slider (and vice versa, if the flag is set).
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(Slider))]
public class ScrollbarToSliderValueTransfer : MonoBehaviour {
	public Scrollbar sourceScrollbar;
	[SerializeField]
	private bool scrollbarToSlider = true;
	[SerializeField]
	private bool sliderToScrollbar = true;

	private Slider targetSlider;
	private bool updating;

	void Start () {
		targetSlider = GetComponent<Slider>();
		if (sliderToScrollbar) {
			targetSlider.onValueChanged.AddListener(UpdateSourceValue);
		}
		if (scrollbarToSlider) {
			sourceScrollbar.onValueChanged.AddListener(UpdateValue);
		}
		// This first sync always copies from scrollbar to slider, even when scrollbarToSlider is
		// off.
		targetSlider.value = sourceScrollbar.value;
	}
	void LateUpdate () {
		updating = false;
	}

	void UpdateValue (float newValue) {
		if (updating) return;
		updating = true;
		targetSlider.value = newValue;
	}
	void UpdateSourceValue (float newValue) {
		if (updating) return;
		updating = true;
		sourceScrollbar.value = newValue;
	}
}
