/*
 * Range progress bar that pulses an overlay image's alpha between 0 and 0.7 once progress exceeds
 * 0.99. OnEnable makes the overlay transparent again and restarts the flash timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIThrowProgress : GUIRangeProgressBar
{
    [SerializeField]
    private Image flashingBar;
    private float flashTime;

    private void Update()
    {
        if (Progress > 0.99f)
        {
            flashTime += Time.deltaTime;
            UpdateMaxSprite(flashTime);
        }
    }

    private void OnEnable()
    {
        Color currentColor = flashingBar.color;
        currentColor.a = 0f;
        flashingBar.color = currentColor;

        flashTime = 0;
    }

    private void UpdateMaxSprite(float time)
    {
        // PingPong over time*2 with length 0.7 makes one full fade in and out last 0.7 seconds.
        float currentAlpha = Mathf.PingPong(time * 2f, 0.7f);
        if (flashingBar.color.a != currentAlpha)
        {
            Color currentColor = flashingBar.color;
            currentColor.a = currentAlpha;
            flashingBar.color = currentColor;
        }
    }
}
