/*
 * Shows the player's cash with a counting animation and a fade that lasts only while something
 * keeps bumping it. Change tints the text and icon by the sign of the change and starts Appear,
 * which counts from the old to the new value while calling BumpVisibility every frame; Update
 * turns the accumulated showPercentage into the canvas alpha. Setting ShowIgnoringBumping to true
 * pins the display fully visible at the neutral color and stops Update from fading it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUIMoneyMonitor : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Text bankText;
    [SerializeField]
    private UnityEngine.UI.Image cookbuck;
    [SerializeField]
    private UnityEngine.CanvasGroup canvasGroup;

    private long currentCoroutineID;
    
    [SerializeField]
    private Color negativeColor;
    [SerializeField]
    private Color goldenColor;
    [SerializeField]
    private Color positiveColor;
    
    private float showPercentage;
    private bool bumped;

    private bool showIgnoring;

    public float fadeSpeed = 2f;
    public float maxMoneyScrollTime = 5f;

    public bool ShowIgnoringBumping
    {
        get
        {
            return showIgnoring;
        }

        set
        {
            showIgnoring = value;

            if(showIgnoring)
            {
                Alpha = 1f;
                ShowNeutral();
            }
        }
    }

    public float Alpha
    {
        get
        {
            return canvasGroup.alpha;
        }

        set
        {
            canvasGroup.alpha = value;
        }
    }

    public void BumpVisibility()
    {
        bumped = true;
        // Called every frame at the default fadeSpeed of 2, showPercentage climbs from 0 to 1 in
        // half a second.
        showPercentage += Time.deltaTime * fadeSpeed;
    }
    
    void Update()
    {
        if(!ShowIgnoringBumping)
        {
            // Decays only when nothing bumped since the previous Update, then clears the flag; the
            // value is clamped to 0..1 before shaping the alpha.
            if (!bumped)
                showPercentage -= Time.deltaTime * fadeSpeed;

            bumped = false;

            if (showPercentage > 1)
                showPercentage = 1;
            else if (showPercentage < 0)
                showPercentage = 0f;

            Alpha = PresentationUtils.SinPow01WithMargins(showPercentage, .6f, 0f, 0f);
        }
    }

    public void Change(float oldValue, float newValue)
    {
        var difference = newValue - oldValue;
        // Counting takes 0.01 s per unit of change, capped at maxMoneyScrollTime: 100 → 250 gives
        // 1.5 s, while a change of 1000 gives 10 s, cut to 5 by default.
        var time = Mathf.Clamp(Mathf.Abs(difference) * .01f, 0f, maxMoneyScrollTime); 

        if (difference < 0)
        {
            bankText.color = negativeColor;
            cookbuck.color = negativeColor;
        }
        else if (difference > 0)
        {
            bankText.color = positiveColor;
            cookbuck.color = positiveColor; 
        }
        else
        {
            bankText.color = goldenColor;
            cookbuck.color = goldenColor;
        }

        StartCoroutine(Appear(oldValue, newValue, time));
    }

    public void ShowNeutral()
    {
        bankText.color = goldenColor;
        bankText.text = PlayerStats.Me.Cash.ToString("F0");
        cookbuck.color = goldenColor;
    }

    protected IEnumerator Appear(float oldValue, float newValue, float visibleTime)
    {
        float appearingTime = .5f;
        float visibleAfterChangeTime = .8f;
        float passedTime = 0f;

        // Appear adds 0.5 s, so for 100 → 250 the count runs 2 s and shows 175 at the 1 s mark.
        float numberChangeTime = appearingTime + visibleTime;

        // Each new Appear raises the shared ID; an older run sees the mismatch after its next
        // yield and stops, leaving the text to the latest one.
        var thisCoroutineID = ++currentCoroutineID;

        while (passedTime < numberChangeTime)
        {
            BumpVisibility();

            var changeProgress = passedTime / numberChangeTime;
            bankText.text = Mathf.Lerp(oldValue, newValue, changeProgress).ToString("F0");

            passedTime += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();

            if (thisCoroutineID != currentCoroutineID)
                yield break;
        }

        bankText.text = newValue.ToString("F0");

        // The hold after counting uses scaled Time.time, unlike the unscaled counting above.
        var letGoTime = Time.time + visibleAfterChangeTime;

        while (Time.time < letGoTime)
        {
            BumpVisibility();
            yield return null;
        }
    }
}
