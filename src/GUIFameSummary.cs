using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fame part of the day and contest summaries: counts the day's fame and cooking points up and
/// fills the bar toward the next fame level, the stars showing the level reached.
/// </summary>
public class GUIFameSummary : MonoBehaviour
{
    /// <summary>
    /// What one summary shows: the fame before the day and the day's fame and points changes.
    /// </summary>
    public class Args
    {
        public int fameDelta;
        public int pointsDelta;
        public int previousFame;
    }

    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private Text fameDeltaText;

    [SerializeField]
    private Text pointsDeltaText;

    [SerializeField]
    private Image fameBar;

    /// <summary>
    /// Five stars; a fill of 0.2 per level.
    /// </summary>
    [SerializeField]
    private Image starsMask;

    [SerializeField]
    private GameObject levelUpInfo;

    [SerializeField]
    private float countTime = 1f;

    public void Reset()
    {
        SetTexts(0, 0);
        if (fameBar != null)
        {
            fameBar.fillAmount = 0f;
        }
        if (levelUpInfo != null)
        {
            levelUpInfo.SetActive(false);
        }
    }

    public void HideImmediate()
    {
        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0f;
        }
    }

    /// <summary>
    /// Shows the summary after delay real seconds and counts the values up; levelUps above zero
    /// also shows the level-up info.
    /// </summary>
    public IEnumerator ShowFame(Args args, float delay, int levelUps)
    {
        yield return new WaitForSecondsRealtime(delay);

        if (canvasGroup != null)
        {
            canvasGroup.alpha = 1f;
        }

        int startLevel = Constants.Me.GetFameLevelNumber(args.previousFame);
        SetStars(startLevel);

        float time = 0f;
        // Unscaled time, as the summaries are shown while the game is paused.
        while (time < countTime)
        {
            time += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(time / countTime);
            int fameShown = Mathf.RoundToInt(args.fameDelta * t);
            SetTexts(fameShown, Mathf.RoundToInt(args.pointsDelta * t));
            SetBar(args.previousFame + fameShown);
            yield return null;
        }

        int finalFame = args.previousFame + args.fameDelta;
        SetTexts(args.fameDelta, args.pointsDelta);
        SetBar(finalFame);
        SetStars(Constants.Me.GetFameLevelNumber(finalFame));

        if (levelUpInfo != null)
        {
            levelUpInfo.SetActive(levelUps > 0);
        }
    }

    private void SetTexts(int fame, int points)
    {
        if (fameDeltaText != null)
        {
            fameDeltaText.text = Signed(fame);
        }
        if (pointsDeltaText != null)
        {
            pointsDeltaText.text = Signed(points);
        }
    }

    private void SetBar(int fame)
    {
        if (fameBar != null)
        {
            int level = Constants.Me.GetFameLevelNumber(fame);
            fameBar.fillAmount = Mathf.Clamp01(PlayerStats.Me.GetNextFameLevelProgress(fame, level));
        }
    }

    private void SetStars(int level)
    {
        if (starsMask != null)
        {
            starsMask.fillAmount = level * 0.2f;
        }
    }

    private static string Signed(int value)
    {
        return value > 0 ? "+" + value : value.ToString();
    }
}
