/*
 * Plays a one-time banner animation built from timed fades on unscaled time, so it still runs when
 * the game's time scale is paused or changed. Appear works only on its first call: it activates
 * the object and runs Show on the CoroutineManager singleton. Show starts four timelines in
 * parallel and deactivates the object after 180 frames of 1/30 s, which is six seconds. Each
 * timeline waits until a frame-based offset from its own start, then starts a DOTween fade;
 * SetUpdate(true) makes the tweens ignore time scale too.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DarkTonic.MasterAudio;
using LanleTix;

public class NoGravityAnimation : MonoBehaviour
{
    [SerializeField]
    private Image bg;
    [SerializeField]
    private Image text;
    [SerializeField]
    private Image shine;
    [SerializeField]
    private Image star;
    [SerializeField]
    private Image blink;

    /// <summary>
    /// One frame of a 30 fps timeline, so delays below are frame counts; for example, 22 frames is
    /// about 0.73 s.
    /// </summary>
    const float frameLength = 1f / 30f;

    /// <summary>
    /// Cleared on the first Appear, so later calls return without showing, even after Hide.
    /// </summary>
    bool firstView = true;

    public void Appear()
    {
        if (!firstView)
            return;

        firstView = false;
        gameObject.SetActive(true);
        Singleton<CoroutineManager>.Me.StartCoroutine(Show());
    }

    IEnumerator Show()
    {
        float startTime = Time.unscaledTime;
        float currentTime = startTime;
        Singleton<CoroutineManager>.Me.StartCoroutine(ShowBg());
        Singleton<CoroutineManager>.Me.StartCoroutine(ShowText());
        Singleton<CoroutineManager>.Me.StartCoroutine(ShowBlink());
        Singleton<CoroutineManager>.Me.StartCoroutine(ShowStar());
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 180f * frameLength);
        Hide();
    }

    /// <summary>
    /// Also callable directly. The timeline coroutines run on CoroutineManager, so deactivating
    /// this object does not stop them, and Show calls Hide again at six seconds.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    IEnumerator ShowBg()
    {
        float startTime = Time.unscaledTime;
        float currentTime = startTime;
        // Fades in over 22 frames; from 4.5 s after the start it fades out over 14 frames.
        bg.DOFade(1, 22f * frameLength).SetUpdate(true);
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 4.5f);
        bg.DOFade(0, 14f * frameLength).SetUpdate(true);
    }

    IEnumerator ShowText()
    {
        float startTime = Time.unscaledTime;
        float currentTime = startTime;
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 20f * frameLength);
        text.DOFade(1, 8f * frameLength).SetUpdate(true);
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 4.5f);
        text.DOFade(0, 14f * frameLength).SetUpdate(true);
    }

    IEnumerator ShowBlink()
    {
        float startTime = Time.unscaledTime;
        float currentTime = startTime;
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 22f * frameLength);
        // At frame 22 the sound plays as the shine fades in over 5 frames; the shine fades out
        // from frame 33, about 1.1 s.
        MasterAudio.PlaySound("NoGravity");
        shine.DOFade(1, 5f * frameLength).SetUpdate(true);
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 33f * frameLength);
        shine.DOFade(0, 12f * frameLength).SetUpdate(true);
    }

    IEnumerator ShowStar()
    {
        float startTime = Time.unscaledTime;
        float currentTime = startTime;
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 77f * frameLength);
        star.DOFade(1, 9f * frameLength).SetUpdate(true);
        blink.DOFade(1, 9f * frameLength).SetUpdate(true);
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime - startTime < 91f * frameLength);
        star.DOFade(0, 9f * frameLength).SetUpdate(true);
        blink.DOFade(0, 9f * frameLength).SetUpdate(true);
    }
}
