/*
 * Animates a row of loading dots and shows a randomly chosen localized hint. Awake publishes the
 * serialized hint text through a static field and collects matching localization keys into a
 * static list, which the static ShowNewHint uses to fade in a random hint; OnEnable restarts the
 * dot animation each time the screen appears and OnDisable stops it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;

public class GUILoad : MonoBehaviour
{
    [SerializeField]
    private Image[] dots;

    [SerializeField]
    private AutoLocalizedText hint;

    private int currentDotIndex = 2;

    private static AutoLocalizedText Hint;
    private static List<string> loadingHintsIds = new List<string>();
    
    private string lastHintId = string.Empty;

    private void Awake()
    {
        if (hint == null)
            return;

        Hint = hint;

        // Anchored only at the end, so loading_hint_3 matches, as does any key merely ending in
        // that form; the list is static and shared between instances, hence the duplicate check.
        var loadingHintRegex = new Regex("loading_hint_[0-9]*$");

        foreach (var kvp in Localization.BaseDictionary)
            if (loadingHintRegex.IsMatch(kvp.Key))
                if (!loadingHintsIds.Contains(kvp.Key))
                    loadingHintsIds.Add(kvp.Key);
    }

    private void OnEnable()
    {
        currentDotIndex = 2;
        StartCoroutine(AnimateDots());

        // A single space is the placeholder ShowNewHint sets when no hint keys exist; here it is
        // swapped for lastHintId and reloaded.
        if (hint != null && hint.StringID == " ")
        {
            hint.StringID = lastHintId;
            hint.Reload();
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    public Image GetHighlightedDot(int indexInProcession)
    {
        if (dots.Length == 0)
            return null; 
        
        // Counts back from the lead dot, wrapping once and then clamping: with 8 dots, current 1
        // and index 3, 1 − 3 = −2 wraps to 6.
        var actualIndex = currentDotIndex - indexInProcession;

        if (actualIndex < 0)
            actualIndex += dots.Length;

        if (actualIndex < 0)
            actualIndex = 0;

        if (actualIndex > dots.Length - 1)
            actualIndex = dots.Length - 1;

        return dots[actualIndex];
    }

    IEnumerator AnimateDots()
    {
        while (true)
        {
            foreach (Image dot in dots)
            {
                dot.transform.localScale = Vector3.one;
                dot.SetAlpha(.5f);
            }

            currentDotIndex++;
            currentDotIndex = currentDotIndex % dots.Length;

            // Five dots from the lead backwards get shrinking scales and the first four get alpha
            // 1, 0.9, 0.8, 0.7, while the fifth keeps the reset 0.5; with fewer than five dots
            // indices repeat and later assignments win.
            Image[] procession = new Image[]
            {
                GetHighlightedDot(0), GetHighlightedDot(1), GetHighlightedDot(2),
                GetHighlightedDot(3), GetHighlightedDot(4)
            };

            procession[0].transform.localScale = TripleScale(1.6f);
            procession[1].transform.localScale = TripleScale(1.4f);
            procession[2].transform.localScale = TripleScale(1.32f);
            procession[3].transform.localScale = TripleScale(1.24f);
            procession[4].transform.localScale = TripleScale(1.16f);

            for (int i = 0; i < 4; i++)
                procession[i].SetAlpha(1f - i * .1f);

            yield return new WaitForSecondsRealtime(.08f);
        }
    }

    private Vector3 TripleScale(float scale)
    {
        return new Vector3(scale, scale, scale);
    }

    public static void ShowNewHint()
    {
        if (Hint == null)
            return;

        Hint.SetAlpha(0);
        Hint.DOFade(1, .5f);

        if (loadingHintsIds.Count == 0)
            Hint.StringID = " ";
        else
            Hint.StringID = loadingHintsIds.RandomElement();

        Hint.Reload();
    }
}
