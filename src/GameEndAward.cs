/*
 * Reveals one end-game award. Hide clears every part, AnimateBackground fades the backdrop in, and
 * Animate shows the achieved or not-achieved image with a flash, then after three frames plays the
 * medal for the given place. Only a place from 1 to the number of medals shows a medal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class GameEndAward : MonoBehaviour
{
    /// <summary>
    /// Key looked up in the events prize table by GameEndAnimation.
    /// </summary>
    public int                     ID;
    public Image                   background;
    public Image                   notAchieved;
    public Image                   notAchievedBlur;
    public Image                   achieved;
    public Image                   achievedBlur;
    public Image                   highlight;
    public List<GameEndMedal> medals;

    public IEnumerator Animate(bool hasAward, int place = 0)
    {
        // Show activates only the image pair that matches hasAward, and only that pair is then
        // faded.
        Show(hasAward);
        if (hasAward)
        {
            achieved.SetAlpha(0);
            achievedBlur.SetAlpha(0);
            achieved.DOFade(1, 5 * GameEndAnimation.frameLength);
            // The blur fades in over 5 frames and back out over 6, giving a short flash over the
            // steady image.
            achievedBlur.DOFade(1, 5 * GameEndAnimation.frameLength).OnComplete(
                () => { achievedBlur.DOFade(0, 6 * GameEndAnimation.frameLength); });
        }
        else
        {
            notAchieved.SetAlpha(0);
            notAchievedBlur.SetAlpha(0);
            notAchieved.DOFade(1, 5 * GameEndAnimation.frameLength);
            notAchievedBlur.DOFade(1, 5 * GameEndAnimation.frameLength).OnComplete(
                () => { notAchievedBlur.DOFade(0, 6 * GameEndAnimation.frameLength); });
        }

        highlight.SetAlpha(0);
        highlight.DOFade(1, 5 * GameEndAnimation.frameLength).OnComplete(
            () => { highlight.DOFade(0, 6 * GameEndAnimation.frameLength); });

        float current = Time.unscaledTime;
        // Waits three frames so the medal follows the award's flash.
        float end     = current + 3 * GameEndAnimation.frameLength;

        do
        {
            yield return null;
            current = Time.unscaledTime;
        }
        while (current < end);

        // With three medals, place 2 plays medals[1]; place 0, or a place above the count, plays
        // none.
        if (place > 0 && place <= medals.Count)
        {
            medals[place - 1].Animate();
        }
    }

    public void AnimateBackground()
    {
        background.gameObject.SetActive(true);
        background.SetAlpha(0);
        // Fades to 0.2 over 14 frames, then to full over 8 more.
        background.DOFade(0.2f, 14 * GameEndAnimation.frameLength).OnComplete(
            () => { background.DOFade(1, 8 * GameEndAnimation.frameLength); });
    }

    public void Show(bool hasAward)
    {
        notAchieved.gameObject.SetActive(!hasAward);
        notAchievedBlur.gameObject.SetActive(!hasAward);
        achieved.gameObject.SetActive(hasAward);
        achievedBlur.gameObject.SetActive(hasAward);
        highlight.gameObject.SetActive(true);
    }

    public void Hide()
    {
        notAchieved.gameObject.SetActive(false);
        notAchievedBlur.gameObject.SetActive(false);
        achieved.gameObject.SetActive(false);
        achievedBlur.gameObject.SetActive(false);
        highlight.gameObject.SetActive(false);
        background.gameObject.SetActive(false);
        // Also hides every medal, so none from an earlier reveal stays visible.
        medals.ForEach(x => x.Hide());
    }
}
