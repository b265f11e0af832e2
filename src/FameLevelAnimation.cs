using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen stars shown when the fame level changes: the stars fill from the previous level to
/// the current one, stay for a moment and fade away.
/// </summary>
public class FameLevelAnimation : MonoBehaviour
{
    public static FameLevelAnimation Me { get; private set; }

    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Five stars; a fill of 0.2 per level, as on the fame notification.
    /// </summary>
    [SerializeField]
    private Image starsMask;

    [SerializeField]
    private GameObject levelUpLabel;

    [SerializeField]
    private GameObject levelDownLabel;

    [SerializeField]
    private float fadeTime = 0.3f;

    [SerializeField]
    private float fillTime = 1f;

    [SerializeField]
    private float showTime = 2f;

    private Coroutine running;

    private void Awake()
    {
        Me = this;
        // Hidden at load; Appear shows it.
        gameObject.SetActive(false);
    }

    public void Appear(int previousLevel, bool increased)
    {
        gameObject.SetActive(true);
        // Runs on CoroutineManager, which keeps going when this object is hidden again; a newer
        // change replaces a showing one.
        if (running != null)
        {
            CoroutineManager.Me.StopCoroutine(running);
        }
        running = CoroutineManager.Me.StartCoroutine(Show(previousLevel, PlayerStats.Me.fameLevel, increased));
        // A star shown for the first time brings its milestone, statue and experience; the last
        // star wins the game.
        if (increased)
        {
            PlayerStats.Me.CheckFameLevelMilestones();
        }
    }

    private IEnumerator Show(int previousLevel, int currentLevel, bool increased)
    {
        if (levelUpLabel != null)
        {
            levelUpLabel.SetActive(increased);
        }
        if (levelDownLabel != null)
        {
            levelDownLabel.SetActive(!increased);
        }
        if (starsMask != null)
        {
            starsMask.fillAmount = previousLevel * 0.2f;
        }
        yield return Fade(0f, 1f);

        if (starsMask != null)
        {
            float from = previousLevel * 0.2f;
            float to = currentLevel * 0.2f;
            float time = 0f;
            // Unscaled time keeps the animation running while the game is paused.
            while (time < fillTime)
            {
                time += Time.unscaledDeltaTime;
                starsMask.fillAmount = Mathf.Lerp(from, to, time / fillTime);
                yield return null;
            }
            starsMask.fillAmount = to;
        }

        yield return new WaitForSecondsRealtime(showTime);

        yield return Fade(1f, 0f);
        gameObject.SetActive(false);
        running = null;
    }

    private IEnumerator Fade(float from, float to)
    {
        if (canvasGroup == null)
        {
            yield break;
        }

        float time = 0f;
        while (time < fadeTime)
        {
            time += Time.unscaledDeltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, to, time / fadeTime);
            yield return null;
        }
        canvasGroup.alpha = to;
    }
}
