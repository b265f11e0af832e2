/*
 * Plays a timed intro: Appear resets the background and three overlay images to hidden, then runs
 * Show on the shared CoroutineManager. Show's waits use unscaled time, so timeScale does not
 * affect them. It slides the background in, fades the vignettes and text, then calls onComplete.
 * After TimeToLoadMainMenu real seconds, it opens the main menu and unlocks kitchen input.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BWAnimation : MonoBehaviour
{
    public Transform bg;
    public Transform bgHidden;
    public Transform bgVisible;

    public Image vignetting1;
    public Image vignetting2;
    public Image text;

    public float TimeToLoadMainMenu = 5f;

    public virtual void Appear(System.Action onComplete = null)
    {
        gameObject.SetActive(true);
        bg.localPosition = bgHidden.localPosition;
        PresentationUtils.SetAlpha(vignetting1, 0f);
        PresentationUtils.SetAlpha(vignetting2, 0f);
        PresentationUtils.SetAlpha(text, 0f);

        CoroutineManager.Me.StartCoroutine(Show(onComplete));
    }

    private IEnumerator Show(System.Action onComplete = null)
    {
        // Every wait is measured from startTime rather than from the previous step, so the steps
        // fire at 1, 1.1 and about 2.27 seconds after Show starts.
        float startTime = Time.unscaledTime;
        float currentTime = startTime;
        float nextTime = startTime + 1f;
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        } while (currentTime < nextTime);

        bg.DOLocalMove(bgVisible.localPosition, 0.2f);
        bg.GetComponent<Image>().DOFade(1f, 0.2f);

        nextTime = startTime + 1.1f;
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        } while (currentTime < nextTime);

        vignetting1.DOFade(1f, 1.1666667f);
        text.DOFade(1f, 1.0333334f);

        nextTime = startTime + 2.266667f;
        do
        {
            yield return null;
            currentTime = Time.unscaledTime;
        } while (currentTime < nextTime);

        vignetting2.DOFade(1f, 1.7f);

        onComplete?.Invoke();

        // This delay starts once onComplete has run, so the menu opens about 2.27 plus
        // TimeToLoadMainMenu seconds after Show began.
        CoroutineManager.Me.StartWaitForSecondsRealtime(() =>
        {
            GameManager.Me.OpenMainMenu(null);
            KitchenInput.Me.IsLocked = false;
        }, TimeToLoadMainMenu);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
