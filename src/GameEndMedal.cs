/*
 * Shows one medal with a fade plus a glow and highlight flash, and keeps it hidden from its first
 * Awake unless Show came first.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameEndMedal : MonoBehaviour
{
    public Image normal;
    public Image glow;
    public Image highlight;

    private bool shownBeforeAwake;

    private void Awake()
    {
        // Starts hidden, unless already shown, so only a reached place is ever shown.
        if (!shownBeforeAwake)
        {
            Hide();
        }
    }

    public void Animate()
    {
        normal.SetAlpha(0);
        glow.SetAlpha(0);
        highlight.SetAlpha(0);
        Show();
        // Normal fades in over 6 frames; glow and highlight fade in over 6 and back out over 5.
        normal.DOFade(1, 6 * GameEndAnimation.frameLength);
        glow.DOFade(1, 6 * GameEndAnimation.frameLength).OnComplete(
            () => { glow.DOFade(0, 5 * GameEndAnimation.frameLength); });
        highlight.DOFade(1, 6 * GameEndAnimation.frameLength).OnComplete(
            () => { highlight.DOFade(0, 5 * GameEndAnimation.frameLength); });
    }

    public void Show()
    {
        // Set before activating: if Awake has not run yet, SetActive(true) runs it at once, and
        // this flag keeps Awake from hiding the medal again.
        shownBeforeAwake = true;
        gameObject.SetActive(true);
        normal.gameObject.SetActive(true);
        glow.gameObject.SetActive(true);
        highlight.gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        normal.gameObject.SetActive(false);
        glow.gameObject.SetActive(false);
        highlight.gameObject.SetActive(false);
    }
}
