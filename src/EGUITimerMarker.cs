/*
 * Marker that floats over a kitchen timer. It shows the remaining time and a progress wheel, hides
 * its visuals while the timer is in the player's hand, and stops the timer's ringing when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class EGUITimerMarker : EGUIMarker
{
    [SerializeField] private Text time;
    [SerializeField] private Image progressWheel;
    [SerializeField] private GameObject visualsParent;

    private KitchenTimer shownTimer;

    private void Start()
    {
    }

    public void ShowOver(KitchenTimer t)
    {
        ShowOver(t.transform, new Vector3(0f, 0.4f, 0f));
        shownTimer = t;

        // The visuals are hidden at once when the marker attaches to a timer that is already held,
        // so there is no visible frame before the next Update.
        if (KitchenInput.IsInPlayerHand(shownTimer) && visualsParent.activeSelf)
            visualsParent.SetActive(false);
    }

    protected override void Update()
    {
        base.Update();

        // Unity's overloaded bool check skips timers that were never set or were destroyed.
        if (shownTimer)
        {
            if (shownTimer.OwnerSpawnPoint != null && shownTimer.OwnerSpawnPoint is PlayerHandSpawnPoint)
            {
                if (visualsParent.activeSelf)
                    visualsParent.SetActive(false);
            }
            else
            {
                if (!visualsParent.activeSelf)
                    visualsParent.SetActive(true);

                time.text = SecondsToTimeString(shownTimer.RemainingTime);
                // The wheel fills as time runs out. With a CountedTime of 60 and a RemainingTime
                // of 15, the fill is 1 - 0.25 = 0.75.
                progressWheel.fillAmount = 1f - shownTimer.RemainingTime / shownTimer.CountedTime;
            }
        }
    }

    public override void Click()
    {
        base.Click();

        // ShowOver must have set shownTimer before a click, or this dereferences null.
        shownTimer.EndRinging();
    }
}
