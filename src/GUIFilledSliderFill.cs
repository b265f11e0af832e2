/*
 * Each frame, maps the parent slider's value onto this image's 0–1 fill; with min 10, max 20 and
 * value 15 the fill is 0.5.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GUIFilledSliderFill : MonoBehaviour
{
    private Slider slider;
    private Image image;

    void Awake()
    {
        slider = GetComponentInParent<Slider>();
        image = GetComponent<Image>();
    }

    void Update()
    {
        if(slider != null && image != null)
        {
            image.fillAmount = (slider.value - slider.minValue) / (slider.maxValue - slider.minValue);
        }
    }
}
