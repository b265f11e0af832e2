/*
 * Plays the end-of-game summary on a fixed timeline counted in frames of frameLength (about 1/30
 * s) from the call to Appear. Appear fills the statistic texts, then starts four coroutines in the
 * same frame: window parts, stars, text lines and awards. Each coroutine takes its own start time,
 * so their frame numbers share one timeline. Every wait uses unscaled time, so the sequence runs
 * even when the time scale is zero. Positions are tweened with DOTween between hidden and visible
 * marker transforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameEndAnimation : GUIGenericWindow
{
    /// <summary>
    /// Backing field for Me, set in Awake or found lazily by the getter.
    /// </summary>
    private static GameEndAnimation me;
    public const float frameLength = 0.033333335f;

    [Header("Window")]
    public Transform header;
    public Transform headerHidden;
    public Transform headerVisible;
    public Transform background;
    public Transform backgroundHidden;
    public Transform backgroundVisible;
    public Image dim;

    [Header("Stars")]
    public Transform        starsHeader;
    /// <summary>
    /// PunchStar addresses indexes 0 to 4, so this list needs at least five entries.
    /// </summary>
    public List<EndGameStar> stars;
    public Transform        starsHidden;
    public Transform        starsVisible;

    [Header("Text lines")]
    public List<CanvasGroup> lines;

    [Header("Awards")]
    public List<GameEndAward> awards;

    [Header("Buttons")]
    public Transform buttons;
    public Transform buttonsHidden;
    public Transform buttonsVisible;

    [Header("Data")]
    public AutoLocalizedText daysPassed;
    public AutoLocalizedText moneyEarned;
    public AutoLocalizedText ordersCompleted;
    public AutoLocalizedText averageScore;
    public AutoLocalizedText recipesOwned;

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        Appear();
    }

    [ContextMenu("Animate this.")]
    public void Appear()
    {
        gameObject.SetActive(true);
        SetData();
        // The coroutines run on CoroutineManager.Me, not on this window.
        CoroutineManager.Me.StartCoroutine(ShowWindow());
        CoroutineManager.Me.StartCoroutine(ShowStars());
        CoroutineManager.Me.StartCoroutine(ShowTextLines());
        CoroutineManager.Me.StartCoroutine(ShowAwards());
    }

    private IEnumerator ShowWindow()
    {
        float startTime   = Time.unscaledTime;
        float currentTime = startTime;

        header.localPosition     = headerHidden.localPosition;
        background.localPosition = backgroundHidden.localPosition;
        buttons.localPosition    = buttonsHidden.localPosition;
        dim.DOFade(0.3f, 20 * frameLength);
        // Each do-while yields at least one frame, even when the target time has already passed,
        // then keeps waiting until unscaled time reaches the target.
        float nextTime = startTime + 30 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        // The header drops into place over 8 frames, overshoots 20 units up over 6 frames, then
        // settles back over 5.
        header.DOLocalMove(headerVisible.localPosition, 8 * frameLength).OnComplete(
            () =>
            {
                header.DOLocalMove(headerVisible.localPosition + (Vector3.up * 20), 6 * frameLength).OnComplete(
                    () => header.DOLocalMove(headerVisible.localPosition, 5 * frameLength));
            });

        nextTime = startTime + 38 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        background.DOLocalMove(backgroundVisible.localPosition, 11 * frameLength);

        // The buttons appear last, at frame 388, about 12.9 seconds after Appear.
        nextTime = startTime + 388 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        buttons.DOLocalMove(buttonsVisible.localPosition, 11 * frameLength);
    }

    private IEnumerator ShowStars()
    {
        float startTime   = Time.unscaledTime;
        float currentTime = startTime;

        starsHeader.localPosition = starsHidden.localPosition;
        stars.ForEach(x =>
            {
                x.star.localScale = Vector3.zero;
                x.normal.SetAlpha(0);
                x.highlight.SetAlpha(0);
                x.blur.SetAlpha(0);
            });

        float nextTime = startTime + 49 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        starsHeader.DOLocalMove(starsVisible.localPosition, 10 * frameLength);

        nextTime = startTime + 59 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        // Stars start 6 frames apart, at frames 59, 65, 71, 77 and 83. Each passes through two
        // target scales, and the middle star reaches the largest.
        PunchStar(0, 1.069f, 0.9656f);

        nextTime = startTime + 65 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        PunchStar(1, 1.069f, 1.069f);

        nextTime = startTime + 71 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        PunchStar(2, 1.1724f, 1.1207f);

        nextTime = startTime + 77 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        PunchStar(3, 1.069f, 1.069f);

        nextTime = startTime + 83 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        PunchStar(4, 1.069f, 0.9656f);
    }

    private void PunchStar(int index, float scale1, float scale2)
    {
        // Each star pops from 0.4828 scale to scale1 and then to scale2, 6 frames for each step,
        // while normal fades in and blur and highlight flash in and back out.
        stars[index].star.localScale = Vector3.one * 0.4828f;
        stars[index].star.DOScale(scale1, 6 * frameLength).OnComplete(
            () => { stars[index].star.DOScale(scale2, 6 * frameLength); });
        stars[index].normal.DOFade(1, 6 * frameLength);
        stars[index].blur.DOFade(1, 6 * frameLength).OnComplete(() => { stars[index].blur.DOFade(0, 6 * frameLength); });
        stars[index].highlight.DOFade(1, 6 * frameLength).OnComplete(
            () => { stars[index].highlight.DOFade(0, 6 * frameLength); });
    }

    private IEnumerator ShowTextLines()
    {
        float startTime   = Time.unscaledTime;
        float currentTime = startTime;

        // A zero-length fade hides every line at once before the timeline starts.
        lines.ForEach(x => x.DOFade(0, 0));

        for (int i = 0; i < lines.Count; i++)
        {
            float nextTime = startTime + (101 + 9 * i) * frameLength;

            do
            {
                yield return null;
                currentTime = Time.unscaledTime;
            }
            while (currentTime < nextTime);

            lines[i].DOFade(1, 9 * frameLength);
        }
    }

    private IEnumerator ShowAwards()
    {
        float startTime   = Time.unscaledTime;
        float currentTime = startTime;
        awards.ForEach(x => x.Hide());

        float nextTime = startTime + 195 * frameLength;

        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        }
        while (currentTime < nextTime);

        // All award backgrounds start together at frame 195; the awards themselves then follow one
        // by one.
        awards.ForEach(x => x.AnimateBackground());

        var prizes = EventsManager.Me.GetEventsPrizes();

        for (int i = 0; i < awards.Count; i++)
        {
            // Award i is revealed at frame 226 + 20i; for example, the second award appears at
            // frame 246.
            nextTime = startTime + (226 + 20 * i) * frameLength;

            do
            {
                yield return null;
                currentTime = Time.unscaledTime;
            }
            while (currentTime < nextTime);

            bool hasAward = prizes.ContainsKey(awards[i].ID);
            // The prize value becomes a 1-based place: value 0 gives place 1, which selects
            // medals[0]. An award without an entry gets place 0 and no medal.
            int  place    = hasAward ? (int)prizes[awards[i].ID] + 1 : 0;
            CoroutineManager.Me.StartCoroutine(awards[i].Animate(hasAward, place));
        }
    }

    private void SetData()
    {
        // DayNum is shown plus one, so a stored 0 reads as 1.
        daysPassed.text     = (PlayerStats.Me.DayNum + 1).ToString();
        moneyEarned.text    = PlayerStats.Me.Cash.ToString();
        ordersCompleted.text = PlayerStats.Me.TotalMealsServed.ToString();
        // Average stars are halved and shown with one decimal: 7 becomes 3.5.
        averageScore.text   = (PlayerStats.Me.GetAverageRecipeStars() * 0.5f).ToString("F1");
        recipesOwned.text   = RecipesManager.Me.knownRecipes.Count.ToString();
    }

    public void BackToMenu()
    {
        CloseWindow();
        GUIKitchen.Me.QuitToMenu();
    }

    public void ContinueGame()
    {
        CloseWindow();
    }

    private void Awake()
    {
        Me = this;
    }

    /// <summary>
    /// Serializable so that each star's parts can be assigned in the inspector.
    /// </summary>
    [Serializable]
    public class EndGameStar
    {
        public Transform star;
        public Image     normal;
        public Image     highlight;
        public Image     blur;
    }

    public static GameEndAnimation Me
    {
        get
        {
            if (me == null)
            {
                // The search includes inactive children, so the window is found even before its
                // own Awake has run.
                me = GUIKitchen.Me.GetComponentInChildren<GameEndAnimation>(true);
            }

            return me;
        }
        set => me = value;
    }
}
