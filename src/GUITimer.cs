/*
 * Window that shows a kitchen timer's minutes and seconds, each padded to two digits and refreshed
 * every frame. ShowForTimer opens the window and switches which timer is displayed.
 */
using TMPro;
using UnityEngine;

public class GUITimer : GUIGenericWindow
{
    [SerializeField]
    private TextMeshProUGUI minutesText;
    [SerializeField]
    private TextMeshProUGUI secondsText;

    [SerializeField]
    private KitchenTimer timer;

    public void ShowForTimer(KitchenTimer timer)
    {
        base.OpenWindow();
        this.timer = timer;
    }

    public void Hide()
    {
        base.CloseWindow();
    }

    void Update()
    {
        // Values below 10 get a leading zero, so 7 becomes 07.
        minutesText.text = (timer.Minutes < 10 ? "0" : string.Empty) + timer.Minutes.ToString();
        secondsText.text = (timer.Seconds < 10 ? "0" : string.Empty) + timer.Seconds.ToString();
    }
}
