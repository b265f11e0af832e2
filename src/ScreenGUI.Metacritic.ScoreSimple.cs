/*
 * Sizes a bar to a value's share of a maximum, and prints the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIScoreBar : MonoBehaviour
{
    [SerializeField] private RectTransform filledBar;
    [SerializeField] private Text reviewsValueText;
    private float maxWidth;

    private void Awake()
    {
        maxWidth = filledBar.sizeDelta.x;
    }

    public void SetReviewsValue(float value, float maxValue)
    {
        reviewsValueText.text = value.ToString();
        // The width read in Awake is the full length, and the result is clamped to at least 5% of
        // it. For example, 3 of 12 with a width of 200 gives 50.
        float scale = Mathf.Clamp(value / maxValue * maxWidth, maxWidth*0.05f, maxWidth);
        filledBar.sizeDelta = new Vector2(scale, filledBar.sizeDelta.y);
    }
}
