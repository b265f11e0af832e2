/*
 * Fades a CanvasGroup in or out at a constant rate in unscaled time, toward whichever direction
 * ToFadeOut requests. Input is cut off as soon as a fade-out is requested.
 */
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class GUIFader : MonoBehaviour
{
    public float TransitionTime = 0.25f;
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
    private CanvasGroup canvasGroup;
    private bool to_fade;

    public bool ToFadeOut
    {
        get
        {
            return to_fade;
        }
        // Fade-out disables interaction and raycasts at once. Fade-in restores raycasts at once,
        // but interactable comes back only when alpha reaches 1 in Update.
        set
        {
            to_fade = value;
            if (canvasGroup != null)
            {
                canvasGroup.interactable = !to_fade;
                canvasGroup.blocksRaycasts = !to_fade;
            }
        }
    }

    private void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();

        // Runs after canvasGroup is set so the setter takes effect; a group that starts fully
        // transparent begins hidden and non-interactive.
        if (Alpha == 0) ToFadeOut = true;
    }

    public void FadeOut()
    {
        ToFadeOut = true;
    }

    public void FadeIn()
    {
        ToFadeOut = false;
    }

    void Update()
    {
        if (Alpha > 0 && ToFadeOut)
        {
            // Linear step: with TransitionTime 0.25 alpha changes by 4 per second, so a full fade
            // takes 0.25 s.
            Alpha -= (Time.unscaledDeltaTime / TransitionTime);
            if (Alpha <= 0.0f)
            {
                Alpha = 0;
                canvasGroup.interactable = false;
            }
        }
        else if (Alpha < 1 && !ToFadeOut)
        {
            Alpha += (Time.unscaledDeltaTime / TransitionTime);
            if (Alpha >= 1.0f)
            {
                Alpha = 1;
                canvasGroup.interactable = true;
            }
        }
    }

}
