/*
 * Runs an end-of-day summary. ShowFlow clears Ended and starts a coroutine that opens each listed
 * window in order, waiting frame by frame until it closes. It then optionally shows the
 * recipe-unlock window and finally sets Ended, which callers can poll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExperienceSummaryController : MonoBehaviour
{
    [SerializeField]
    private List<GUIGenericWindow> windowsInAppearingOrder;
    public bool Ended { get; internal set; }

    public void ShowFlow()
    {
        Debug.Log("Start exp summary contorller");
        Ended = false;
        StartCoroutine(BeginSummary());
    }

    private IEnumerator BeginSummary()
    {
        for (int i = 0; i < windowsInAppearingOrder.Count; i++)
        {
            windowsInAppearingOrder[i].OpenWindow();
            while (windowsInAppearingOrder[i].IsActive)
                yield return null;
        }

        if (LanleTix.Singleton<UnlockRecipeAtEndDayManager>.Me.ShouldShowWindow())
        {
            StartCoroutine(LanleTix.Singleton<UnlockRecipeAtEndDayManager>.Me.ShowWindow());
            // Keeps waiting while the window is open or the manager has not finished, so both
            // conditions must clear.
            while (GUIKitchen.Me.unlockRecipeAtEndDay.IsActive || !LanleTix.Singleton<UnlockRecipeAtEndDayManager>.Me.IsFinished)
                yield return null;
        }

        End();
    }

    public void End()
    {
        Debug.Log("Closing exp summary contorller");
        Ended = true;
    }
}
