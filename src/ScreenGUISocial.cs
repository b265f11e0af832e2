/*
 * Lists the player's published recipe reviews, filtered by an inclusive star range and by whether
 * a critic scored them. Existing row objects are reused, and rows are spawned or destroyed only
 * for the difference in count. The last filter is remembered so Refresh can rebuild the list and
 * restore the scroll position. Button handlers map to star ranges; Show resets to all non-critic
 * reviews and refreshes the metacritic panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUISocial : ScreenGUIWindowBase
{
    // Serialized

    [SerializeField]
    private ScreenGUIReview reviewTemplate;

    [SerializeField]
    private Scrollbar scrollbar;

    [SerializeField]
    private Transform reviewsPanel;

    [SerializeField]
    private Image restaurantLogo;

    [SerializeField]
    private GameObject[] reviewsSelectionButtons;

    [SerializeField]
    private ScreenGUIMetacritic metacriticPanel;

    // Private fields
    private List<ScreenGUIReview> rows = new List<ScreenGUIReview>();
    /// <summary>
    /// Together with the next two fields, the remembered filter starts as 0–10 stars with critics,
    /// which Refresh uses before any ShowReviews call.
    /// </summary>
    private int lastMinStars;
    private int lastMaxStars = 10;
    private bool lastCritics = true;



    private void Start()
    {
       
    }

    /// <summary>
    /// Stars run from 0 to 10; both bounds are inclusive. Refresh reuses the last critics choice.
    /// </summary>
    public void ShowReviews(int minStars, int maxStars, bool critics = true)
    {
        // Stars are on a 0–10 scale here; unpublished history entries are never listed.
        List<RecipeHistory> reviews = PlayerStats.Me.recipesHistory.Where(x => x.Published && x.stars >= minStars && x.stars <= maxStars).ToList();

        if (critics)
            reviews = reviews.Where(x => x.scoredByCritic == true).ToList();
        else
            reviews = reviews.Where(x => x.scoredByCritic == false).ToList();

        // Reverses the filtered history so its last entries fill the first rows.
        reviews.Reverse();

        List<ScreenGUIReview> newRows = new List<ScreenGUIReview>();
        List<ScreenGUIReview> rowsToDelete = new List<ScreenGUIReview>();

        // With 3 existing rows and 5 reviews, rows 0–2 get new data and 3–4 are spawned; with 5
        // rows and 2 reviews, rows 0–1 are updated and 2–4 are destroyed.
        for (int i = 0; i < Math.Max(rows.Count, reviews.Count); i++)
        {
            ScreenGUIReview review = null;
            if (i < reviews.Count && i >= rows.Count)
            {
                review = SpawnReview(reviews[i]);
                newRows.Add(review);
            }
            else if (i >= reviews.Count && i < rows.Count)
            {
                rowsToDelete.Add(rows[i]);
                Destroy(rows[i].gameObject);
            }
            else
            {
                review = rows[i];
                review.SetData(reviews[i]);
            }

        }

        // Removal waits until after the loop so rows[i] indices stay valid while iterating.
        foreach (ScreenGUIReview reviewToRemove in rowsToDelete)
        {
            rows.Remove(reviewToRemove);
        }

        // New rows are appended after the reused ones, keeping rows[i] aligned with reviews[i] for
        // the next call.
        foreach (ScreenGUIReview reviewToAdd in newRows)
        {
            rows.Add(reviewToAdd);
        }

        lastMinStars = minStars;
        lastMaxStars = maxStars;
        lastCritics = critics;

        restaurantLogo.sprite = ScreenGUI.Me.restaurantLogo;
    }

    ScreenGUIReview SpawnReview(RecipeHistory rh)
    {
        ScreenGUIReview review = Instantiate(reviewTemplate) as ScreenGUIReview;
        // worldPositionStays false keeps the template's local layout under the panel.
        review.transform.SetParent(reviewsPanel, false);
        review.SetData(rh);
        return review;
    }

    public override void Show()
    {
        base.Show();
        ShowAll(false);
        metacriticPanel.Refresh();
    }

    public static float GetAverageStars(List<RecipeHistory> reviews)
    {
        int summed = 0;

        foreach (RecipeHistory recipe in reviews)
        {
            summed += recipe.stars;
        }

        // Sums integer stars and divides as float: stars 4 and 7 give 5.5; an empty list yields
        // 0/0, which is NaN.
        return (float)summed / (float)reviews.Count;
    }

    public void SelectButton(GameObject button)
    {
        foreach (GameObject btn in reviewsSelectionButtons)
        {
            Text btnText = btn.GetComponentInChildren<Text>();
            if (btnText)
            {
                // The chosen button gets bold black text and every other one normal grey.
                btnText.color = btn == button ? Color.black : new Color(0.3f, 0.3f, 0.3f);
                btnText.fontStyle = btn == button ? FontStyle.Bold : FontStyle.Normal;
            }
        }
    }

    public void Refresh()
    {
        // The scroll value is saved before the rebuild and restored after, because adding or
        // removing rows can move the scrollbar.
        float scrollValue = scrollbar.value;
        ShowReviews(lastMinStars, lastMaxStars, lastCritics);
        scrollbar.value = scrollValue;
    }

    public void ShowPositive()
    {
        // ShowPositive and ShowNegative use the default critics = true, so they list critic
        // reviews only.
        ShowReviews(5, 10);
    }

    public void ShowNegative()
    {
        ShowReviews(0, 4);
    }

    public void ShowAll(bool critics = true)
    {
        ShowReviews(0, 10, critics);
    }

    public void ShowWithStars(ScreenGUIScoreBarButtonParams btnParams)
    {
        // Maps a 1–5 star button to 0–10 ranges: 1 covers 0–2, and each later button covers two
        // values; any other value leaves the list unchanged.
        switch (btnParams.stars)
        {
            case 1:
                ShowReviews(0, 2, btnParams.critics);
                break;
            case 2:
                ShowReviews(3, 4, btnParams.critics);
                break;
            case 3:
                ShowReviews(5, 6, btnParams.critics);
                break;
            case 4:
                ShowReviews(7, 8, btnParams.critics);
                break;
            case 5:
                ShowReviews(9, 10, btnParams.critics);
                break;
            default:
                break;
        }
    }


}
