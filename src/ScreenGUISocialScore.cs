/*
 * Summarizes a list of reviews as a 0–5 average, computed from 0–10 stars halved and shown with
 * one decimal. The average picks the circle sprites and the localized summary against shared
 * thresholds. It also animates the circle fill and sets the stars mask. The reviews are counted
 * into five score bars. An empty list takes a separate path with a grey background, zero text and
 * empty bars.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUISocialScore : MonoBehaviour
{
    [SerializeField]
    private Text averageScoreText;

    [SerializeField]
    private AutoLocalizedText summaryText;

    [SerializeField]
    private Image scoreBg;

    [SerializeField]
    private Image scoreFill;

    [SerializeField]
    private Image starsMask;

    [SerializeField]
    private Sprite[] bgSprites;

    [SerializeField]
    private Sprite[] fillSprites;

    [SerializeField]
    private Sprite greyBgSprite;

    [SerializeField]
    private ScreenGUIScoreBar[] scoreBars;

    /// <summary>
    /// Maps summary categories to localization keys passed to Localization.Get.
    /// </summary>
    private Dictionary<string, string> reviews = new Dictionary<string, string>()
    {
        { "positive", "res_social_reviews_summary_positive" },
        { "mixed", "res_social_reviews_summary_mixed" },
        { "negative", "res_social_reviews_summary_negative" },
    };

    /// <summary>
    /// On the 0–5 scale, index 0 is the positive threshold and index 1 the mixed one; sprites and
    /// summary both read it, so they always agree.
    /// </summary>
    private float[] scoreRange = new float[] { 4f, 2.5f };
    
    
    public void SetScore(List<RecipeHistory> recipeHistory)
    {
        int reviewCount = recipeHistory.Count;
        if (reviewCount == 0)
        {
            SetScoreZero();
            return;
        }

        float averageScore = 0;

        foreach (var rh in recipeHistory)
        {
            // Stars 8 and 6 give 4 + 3 = 7, divided by 2 reviews is 3.5, shown as "3.5" and
            // classed as mixed.
            averageScore += (rh.stars * 0.5f);
        }

        averageScore /= reviewCount;

        averageScoreText.text = averageScore.ToString("F1");

        ChangeCircleSprites(averageScore);

        AnimateCircleFill(averageScore);

        SetSummary(averageScore, reviewCount);

        SetStars(averageScore);

        SetScoreBars(recipeHistory);
    }

    private void AnimateCircleFill(float value)
    {
        float fill = Mathf.InverseLerp(0f, 5f, value);
        scoreFill.fillAmount = 0f;
        // Tweens from 0 to the target with a duration equal to the target, so a full circle takes
        // 1 second and 3.5 (0.7) takes 0.7 seconds.
        DOTween.To(() => scoreFill.fillAmount, x => scoreFill.fillAmount = x, fill, fill);
    }

    private void ChangeCircleSprites(float value)
    {
        // bgSprites and fillSprites are read at indices 0–2, from lowest to highest score band.
        if (value >= scoreRange[0])
        {
            scoreBg.sprite = bgSprites[2];
            scoreFill.sprite = fillSprites[2];
        }
        else if (value >= scoreRange[1])
        {
            scoreBg.sprite = bgSprites[1];
            scoreFill.sprite = fillSprites[1];
        }
        else
        {
            scoreBg.sprite = bgSprites[0];
            scoreFill.sprite = fillSprites[0];
        }
    }

    private void SetSummary(float value, int reviewsCount)
    {
        string summary;

        if (value >= scoreRange[0])
        {
            summary = Localization.Get(reviews["positive"]);
        }
        else if (value >= scoreRange[1])
        {
            summary = Localization.Get(reviews["mixed"]);
        }
        else
        {
            summary = Localization.Get(reviews["negative"]);
        }

        // Every literal "X" in the localized text is replaced by the review count.
        summary = summary.Replace("X", reviewsCount.ToString());

        summaryText.text = summary;
    }

    private void SetStars(float value)
    {
        float fill = Mathf.InverseLerp(0f, 5f, value);
        starsMask.fillAmount = fill;
    }

    private void SetScoreBars(List<RecipeHistory> recipeHistory)
    {
        int[] starsCount = new int[5];

        if (recipeHistory != null)
        {
            foreach (var rh in recipeHistory)
            {
                // Integer division buckets stars 0–2 into 0, 3–4 into 1, 5–6 into 2, 7–8 into 3
                // and 9–10 into 4, matching ScreenGUISocial.ShowWithStars; Clamp keeps
                // out-of-range stars in the end buckets.
                int i = Mathf.Clamp((rh.stars - 1) / 2, 0, 4) ;
                starsCount[i]++;
            }

            int total = recipeHistory.Count;
            
            for (int i = 0; i < scoreBars.Length; i++)
            {
                // Bar i receives bucket i's count and the total of all reviews.
                scoreBars[i].SetReviewsValue(starsCount[i], total);
            }
        }
        else
        {
            for (int i = 0; i < scoreBars.Length; i++)
            {
                // The null path passes 0 out of 1, so the bars show empty without a real total.
                scoreBars[i].SetReviewsValue(0f, 1f);
            }
        }
        

    }

    private void SetScoreZero()
    {
        averageScoreText.text = "0.0";

        // Only the background turns grey; the fill sprite keeps whatever was last set.
        scoreBg.sprite = greyBgSprite;

        AnimateCircleFill(0);

        // A value of 0 selects the negative summary, with "X" replaced by 0.
        SetSummary(0, 0);

        SetStars(0);

        SetScoreBars(null);
    }
}
