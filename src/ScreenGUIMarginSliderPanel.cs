/*
 * Holds colors, sprites, UI references and a map from indices 0–3 to expectation localization
 * keys. Start and UpdateMargin both throw an exception at once, so a component with this script
 * fails when it starts and when the margin callback is invoked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIMarginSliderPanel : MonoBehaviour
{
    [SerializeField] private Color[] textColors;
    [SerializeField] private Sprite[] fillSprites;
    [SerializeField] private Sprite[] handleSprites;

    [SerializeField] private Slider marginSlider;

    [SerializeField] private Text expectationText;
    [SerializeField] private Text percentText;

    [SerializeField] private Image sliderFill, sliderHandle;

    private Dictionary<int, string> expectationLocalizationKeys = new Dictionary<int, string>()
    {
        { 0, "res_info_expectation_low" },
        { 1, "res_info_expectation_medium" },
        { 2, "res_info_expectation_high" },
        { 3, "res_info_expectation_veryhigh" }
    };

    private void Start()
    {
        throw new System.Exception("Deprecated. Do not use this script.");
    }

    public void UpdateMargin(float value)
    {
        throw new System.Exception("Deprecated. Do not use this script.");
    }
}
