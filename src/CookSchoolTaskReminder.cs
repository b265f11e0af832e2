/*
 * Shows a reminder on the kitchen intercom every interval, alternating between two communicates
 * when the second one has a string id.
 */
using UnityEngine;

public class CookSchoolTaskReminder : MonoBehaviour, ITickingWithDelta
{
    [SerializeField] IntercomCommunicate communicate;
    [SerializeField] IntercomCommunicate another;
    public float interval = 7f;
    /// <summary>
    /// Starting at -5 delays the first reminder by 5 extra seconds, so it comes at 12 seconds with
    /// the default interval.
    /// </summary>
    float timePassed = -5f;
    bool normalCommunicate = true;

    public IntercomCommunicate Communicate
    {
        get
        {
            return communicate;
        }
    }

    void Awake()
    {
        communicate.priority = -127;
        another.priority = -127;
    }

    public void Tick(float dt)
    {
        timePassed += dt;

        if (timePassed >= interval)
        {
            // Subtracting keeps the overshoot, so reminders stay on a steady period.
            timePassed -= interval;
            Remind();
        }
    }

    public void Remind()
    {
        communicate.priority = -127;
        another.priority = -127;
        GUIKitchen.Me.intercom.ShowCommunicate(!normalCommunicate && another.stringId.Length>0 ? another : communicate);
        normalCommunicate = !normalCommunicate;
    }
}
