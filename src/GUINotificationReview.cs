/*
 * Builds a review notification from a recipe history: the recipe's image, a star mask filled from
 * the star count, and a short quoted excerpt of the first social text. It then starts the base
 * fade cycle with half-second fades.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;
public class GUINotificationReview : GUINotificationBase
{
    [SerializeField]
    private Image dishMini;
    [SerializeField]
    private Image starsMask;
    [SerializeField]
    private AutoLocalizedText reviewShort;

    /// <summary>
    /// Maps star counts 0 to 10 to mask fill amounts; a count outside that range makes the lookup
    /// throw KeyNotFoundException.
    /// </summary>
    Dictionary<int, float> fillPerLevel = new Dictionary<int, float> { { 0, 0f },
                                                                        { 1, 0.094f },
                                                                        { 2, 0.2f },
                                                                        { 3, 0.294f },
                                                                        { 4, 0.4f },
                                                                        { 5, 0.5f },
                                                                        { 6, 0.6f },
                                                                        { 7, 0.706f },
                                                                        { 8, 0.8f },
                                                                        { 9, 0.908f },
                                                                        { 10, 1f } };
    public void ShowReview(RecipeHistory rh, Vector3 atPosition)
    {
        dishMini.sprite = Singleton<RecipesManager>.Me.GetRecipeTemplate(rh.ID).image;
        starsMask.fillAmount = fillPerLevel[rh.stars];

        // An empty separator array makes Split break on whitespace.
        string[] words = rh.socialText[0].Split(new char[] { });
        string socialText = "\"";
        int wordCounter = 0;
        // Appends whole words until the excerpt, opening quote included, reaches 20 characters, so
        // the last word may overrun. For example, "Great soup, very tasty" builds "\"Great soup,
        // very " (18 characters), and then "tasty" makes it 23.
        while (socialText.Length < 20 && wordCounter < words.Length)
        {
            socialText += words[wordCounter];
            if (socialText.Length < 20)
                socialText += " ";
            wordCounter++;
        }
        // For the example above, the result is "\"Great soup, very tasty...\"" followed by three
        // spaces.
        socialText += "...\"   ";

        reviewShort.text = socialText;

        StartCoroutine(Appear(atPosition.x, 0.5f, Constants.Me.NotificationDuration, 0.5f));
    }
}
