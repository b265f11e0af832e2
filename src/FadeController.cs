using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Screen-wide black fade and the background panel raised behind the day-end screens. FadeIn
/// covers the screen, FadeOut uncovers it; callbacks run when the fade ends.
/// </summary>
public class FadeController : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup screen;

    [SerializeField]
    private RectTransform background;

    [SerializeField]
    private Vector2 backgroundHiddenPosition;

    [SerializeField]
    private Vector2 backgroundShownPosition;

    [SerializeField]
    private float backgroundTime = 0.5f;

    private Tween screenTween;

    public void FadeIn(Action onComplete, float time)
    {
        Fade(1f, time, onComplete);
    }

    public void FadeIn(float time, Action onComplete)
    {
        Fade(1f, time, onComplete);
    }

    public void FadeOut(Action onComplete, float time)
    {
        Fade(0f, time, onComplete);
    }

    public void FadeOut(float time, Action onComplete)
    {
        Fade(0f, time, onComplete);
    }

    /// <summary>
    /// Raises (true) or lowers (false) the background panel; the returned tween lets the caller
    /// wait for the end.
    /// </summary>
    public Tween ToggleBG(bool raise)
    {
        Vector2 from = raise ? backgroundHiddenPosition : backgroundShownPosition;
        Vector2 to = raise ? backgroundShownPosition : backgroundHiddenPosition;
        if (background != null)
        {
            background.gameObject.SetActive(true);
            from = background.anchoredPosition;
        }

        return DOTween.To(x =>
        {
            if (background != null)
            {
                background.anchoredPosition = Vector2.Lerp(from, to, x);
                // A lowered panel is hidden so it takes no clicks.
                if (!raise && x >= 1f)
                {
                    background.gameObject.SetActive(false);
                }
            }
        }, 0f, 1f, backgroundTime);
    }

    private void Fade(float target, float time, Action onComplete)
    {
        if (screenTween != null)
        {
            screenTween.Kill(false);
            screenTween = null;
        }

        if (screen == null)
        {
            if (onComplete != null)
            {
                onComplete();
            }
            return;
        }

        screen.gameObject.SetActive(true);
        // The cover blocks clicks while it is visible.
        screen.blocksRaycasts = target > 0f;
        // On unscaled time: a fade while the game is paused (the notebook open) still ends.
        screenTween = screen.DOFade(target, time).SetUpdate(true);
        screenTween.OnComplete(() =>
        {
            screenTween = null;
            if (target <= 0f)
            {
                screen.gameObject.SetActive(false);
            }
            if (onComplete != null)
            {
                onComplete();
            }
        });
    }
}
