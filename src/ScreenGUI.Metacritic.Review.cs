/*
 * Fills a review card from one recipe history, and skips the update when handed the history that
 * is already shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIReview : MonoBehaviour
{
    [SerializeField] private Image portrait;
    [SerializeField] private Image starsMask;
    [SerializeField] private Text content;
    private RecipeHistory presentedHistory = null;

    public void SetData(RecipeHistory rh)
    {
        if (presentedHistory == rh)
            return;

        // Fill is stars divided by ten. For example, 7 stars gives a fill of 0.7.
        starsMask.fillAmount = rh.stars * 0.5f / 5f;
        var allTexts = "";
        foreach (var st in rh.socialText)
        {
            allTexts += Localization.Get(st) + " ";
        }

        content.text = allTexts;
        presentedHistory = rh;
    }
}
