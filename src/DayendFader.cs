/*
 * Shows end-of-day messages one at a time on a fading canvas group. Awake gathers example hint
 * keys from the base localization dictionary. QueueEndDayCommunicate and ShowDayEnd fill the
 * shared communicates list, and ShowDayEnd then starts Showcommunicates, which fades each entry in
 * and out in order and removes it once it has faded out. IsShowing reports whether that coroutine
 * is still running.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using LanleTix;

public class DayendFader : MonoBehaviour
{
    [SerializeField] private AutoLocalizedText dayText;
    [SerializeField] private bool showExampleTexts;

    [SerializeField] private CanvasGroup group;

    private Coroutine showing;
    private string dayendHint = "DAYEND_HINTEND";

    private List<string> hints = new List<string>();
    private System.Collections.Generic.List<string> communicates = new System.Collections.Generic.List<string>();

    private void Awake()
    {
        // There is no start anchor and the digit count is *, so any key ending in
        // DAYEND_HINTEXAMPLE_ followed by zero or more digits is collected.
        Regex exampleRegularExpression = new Regex(@"DAYEND_HINTEXAMPLE_[0-9]*$");

        foreach (KeyValuePair<string, string[]> keyValuePair in Localization.BaseDictionary)
        {
            if (exampleRegularExpression.IsMatch(keyValuePair.Key) &&
                !hints.Contains(keyValuePair.Key))
            {
                hints.Add(keyValuePair.Key);
            }
        }
    }

    public bool IsShowing
    {
        get
        {
            // showing is cleared only at the end of Showcommunicates, so this stays true until
            // every queued message has faded out.
            return showing != null;
        }
    }

    /// <summary>
    /// Queues a message, localized when possible, to be shown at the end of the day
    /// </summary>
    /// <param name="messege">Message or its localization key</param>
    public void QueueEndDayCommunicate(string messege)
    {
        string localisedMessege = Localization.Get(messege);
        // A null or empty lookup falls back to the raw string, so plain text can be queued as well
        // as keys.
        if (!string.IsNullOrEmpty(localisedMessege))
        {
            communicates.Add(localisedMessege);
        }
        else
        {
            communicates.Add(messege);
        }
    }
    /// <summary>
    /// Goes through every queued messege fading it in and out one after another. At the end clears the queue
    /// </summary>
    /// <returns></returns>
    private System.Collections.IEnumerator Showcommunicates()
    {
        yield return null;

        bool communicateBeingShown = false;

        while (communicates.Count > 0)
        {
            if (!communicateBeingShown && communicates.Count > 0)
            {
                dayText.StringID = communicates[0];
                dayText.Reload(string.Empty);
                // Only the last remaining entry, normally the day-end key that ShowDayEnd adds
                // last, gets [X] replaced: with DayNum 4 it shows 5.
                if (communicates.Count == 1)
                {
                    dayText.text = dayText.text.Replace("[X]", "" + (PlayerStats.Me.DayNum + 1));
                }
                // This blocks the next entry until the 2 s fade-out removes this one, giving 4 s
                // per message.
                communicateBeingShown = true;
                group.DOFade(1, 2)
                    .OnComplete
                    (
                        () =>
                        {
                            group.DOFade(0, 2)
                            .OnComplete
                            (
                                () =>
                                {
                                    communicates.RemoveAt(0);
                                    communicateBeingShown = false;
                                }
                            );
                        }
                    );
            }
            yield return null;
        }

        showing = null;
        communicates.Clear();
    }

    public void ShowDayEnd()
    {
        group.alpha = 0;
        gameObject.SetActive(true);
        if (showExampleTexts)
        {
            // One hint is added per 0.26 step: a roll of 0.6 adds at 0.6, 0.34 and 0.08, so three
            // hints, and a roll of 0 adds none.
            for (float chance = Random.value; chance > 0; chance -= 0.26f)
            {
                communicates.Add(hints.RandomElement());
            }
            communicates.Add("DAYEND_HINT_0");
        }

        communicates.Add(dayendHint);
        showing = StartCoroutine(Showcommunicates());
    }

    public void HideDayEnd()
    {
        gameObject.SetActive(false);
    }
}
