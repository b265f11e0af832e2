/*
 * Fills the star mask by 0.2 per level of prevNextLevel[1] (level 3 gives 0.6), then starts the
 * base fade cycle.
 */
using UnityEngine;
using UnityEngine.UI;
using LanleTix;
public class GUINotificationFameLevel : GUINotificationBase
{
    [SerializeField]
    private Image starsMask;

    public void ShowStars(int[] prevNextLevel, Vector3 atPosition)
    {
        starsMask.fillAmount = prevNextLevel[1] * 0.2f;
        StartCoroutine(Appear(atPosition.x, 0.5f, Constants.Me.NotificationDuration, 0.5f));
    }
}
