/*
 * Briefly pops up the radio's current station, track title and author: Show fills the texts and
 * starts a timed fade, and Hide cuts it off at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUINowPlaying : MonoBehaviour
{
    [SerializeField]
    private Text stationText;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text authorText;
    [SerializeField]
    private CanvasGroup canvasGroup;

    private uint currentAlphingID = 0;

    public void Hide()
    {
        canvasGroup.alpha = 0f;
        StopAllCoroutines();
    }

    public void Show(string station, string title, string author)
    {
        stationText.text = Localization.Get("radio_nowplaying") + " " + station;
        titleText.text = title;

        // A null author shows a blank line; when the localized "by" is empty, only the name is
        // shown.
        if (author != null)
        {
            var by = Localization.Get("by");

            if(by.Length > 0)
                authorText.text = by + " " + author;
            else
                authorText.text = author;
        }
        else
            authorText.text = " ";

        // Raising the ID makes any earlier fade leave its loop at the next check without touching
        // the alpha.
        currentAlphingID++;
        StartCoroutine(FadeInAndOut(currentAlphingID));
    }

    private IEnumerator FadeInAndOut(uint id)
    {
        float timePassed = 0f;
        float showingTime = 0.2f;
        float stableTime = 3f;
        float vanishingTime = 0.6f;
        float totalTime = showingTime + stableTime + vanishingTime;

        // Real-time envelope of 3.8 s: 0.2 s up, 3 s full, 0.6 s down; at 3.5 s alpha is (0.6 −
        // 0.3) / 0.6 = 0.5.
        while (currentAlphingID == id && timePassed < totalTime)
        {
            timePassed += Time.unscaledDeltaTime;

            if (timePassed < showingTime)
                canvasGroup.alpha = timePassed / showingTime;
            else if(timePassed < showingTime + stableTime)
                canvasGroup.alpha = 1f;
            else if (timePassed < totalTime) 
                canvasGroup.alpha = (vanishingTime - (timePassed - showingTime - stableTime)) / vanishingTime;

            yield return null;
        }

        if (currentAlphingID == id)
            canvasGroup.alpha = 0f;
    }
}
