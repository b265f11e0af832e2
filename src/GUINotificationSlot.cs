/*
 * Holds at most one notification reference. Adopt breaks and drops any current one, then
 * optionally reparents the new one under the slot; DisplayProgress reads 1 while empty.
 */
using UnityEngine;
public class GUINotificationSlot : MonoBehaviour {
    private GUINotificationBase notification;

    public float DisplayProgress
    {
        get
        {
            if (notification)
                return notification.DisplayProgress;
            else
                return 1f;
        }
    }

    public bool Empty
    {
        get {
            return notification == null;
        }
    }

    public void Clear()
    {
        if(notification != null)
        {
            // Break only shortens the old notification's life; the slot forgets it at once.
            notification.Break();
            notification = null;
        }
    }

    public void Adopt(GUINotificationBase notif, bool parentize)
    {
        if (!Empty)
        {
            Clear();
        }

        if(parentize)
            notif.transform.SetParent(transform, false);
        notification = notif;
    }
}
