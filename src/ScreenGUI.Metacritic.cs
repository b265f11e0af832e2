/*
 * Refresh splits the player's recipe history by whether a critic scored each entry, and gives each
 * list to its own score widget.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIMetacritic : MonoBehaviour
{
    [SerializeField] private ScreenGUISocialScore guestScore;
    [SerializeField] private ScreenGUISocialScore criticScore;

    public void Refresh()
    {
        guestScore.SetScore(PlayerStats.Me.recipesHistory.Where(x => !x.scoredByCritic).ToList());
        criticScore.SetScore(PlayerStats.Me.recipesHistory.Where(x => x.scoredByCritic).ToList());
    }
}
