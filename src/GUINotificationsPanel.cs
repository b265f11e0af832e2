/*
 * Queues and stacks on-screen notifications. Notify builds a widget chosen by the type argument
 * and checks the argument's runtime type. The widget goes into a new socket at world x
 * socketOffset, and after two frames the socket joins a waiting queue. Update brings in one queued
 * socket at a time while no layout change is running. It pushes existing sockets down by the new
 * socket's height, or for a cancellation takes the place of a matching overtime notice, and slides
 * the socket in horizontally. Sockets whose notification was destroyed are removed, and those
 * below move up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

public class GUINotificationsPanel : MonoBehaviour
{
    [SerializeField]
    GUINotificationWithOrders ordersNotificationTemplate;
    [SerializeField]
    GUINotificationSocket socketTemplate;
    [SerializeField]
    GUINotificationReview reviewTemplate;
    [SerializeField]
    GUINotificationFameLevel famelTemplate;

    /// <summary>
    /// Set while a socket is being brought in or cleared; Update starts nothing new until it drops
    /// after the half-second move.
    /// </summary>
    bool blockNotificationChanges;

    /// <summary>
    /// Found in the scene on first access and cached; stays null if the scene has no panel.
    /// </summary>
    static GUINotificationsPanel me;

    /// <summary>
    /// Sockets currently laid out in the stack.
    /// </summary>
    List<GUINotificationSocket> spawnedSockets = new List<GUINotificationSocket>();
    /// <summary>
    /// Sockets whose notification is ready, in arrival order, waiting for Update.
    /// </summary>
    List<GUINotificationSocket> awaitingSockets = new List<GUINotificationSocket>();

    public float verticalSpacing = 8;
    /// <summary>
    /// World x at which new sockets spawn before they slide to the panel's x.
    /// </summary>
    float socketOffset = -200;

    public static GUINotificationsPanel Me
    {
        get
        {
            if (me == null)
                me = FindObjectOfType<GUINotificationsPanel>();
            return me;
        }
    }

    public void Notify(NotificationType type, object arg)
    {
        GUINotificationBase notification = null;
        // Types without a case here, such as Malfunction, leave notification null, so no hint is
        // raised.
        switch (type)
        {                
            case NotificationType.NewOrder:
                notification = SendOrderNotification(arg, OrderNotificationType.New);
                break;
            case NotificationType.NearEndOrder:
                notification = SendOrderNotification(arg, OrderNotificationType.NearEnd);
                break;
            case NotificationType.OvertimeOrder:
                notification = SendOrderNotification(arg, OrderNotificationType.Overtime);
                break;
            case NotificationType.CancelledOrder:
                notification = SendOrderNotification(arg, OrderNotificationType.Cancelled);
                break;
            case NotificationType.NewFamilyOrder:
                notification = SendFamilyNotification(arg, OrderNotificationType.New);
                break;
            case NotificationType.NearEndFamilyOrder:
                notification = SendFamilyNotification(arg, OrderNotificationType.NearEnd);
                break;
            case NotificationType.OvertimeFamilyOrder:
                notification = SendFamilyNotification(arg, OrderNotificationType.Overtime);
                break;
            case NotificationType.CancelledFamilyOrder:
                notification = SendFamilyNotification(arg, OrderNotificationType.Cancelled);
                break;
            case NotificationType.NewReview:
                notification = SendReviewNotification(arg);
                break;
            case NotificationType.NewFameLevel:
                notification = SendFameNotification(arg);
                break;
        }        
        if (notification)
        {
            // Since only order, family, review and fame cases create a widget, this general hint
            // fires only for order and family-order notifications.
            if (type != NotificationType.NewReview && type != NotificationType.Malfunction && type != NotificationType.NewFameLevel)
            {
                Singleton<Hintorial>.Me.Raise(HintorialType.Notification, new HintorialArgs("hintorial_notification", string.Empty));
            }
            // A further hint is raised when the widget holds more than one order.
            if (notification is GUINotificationWithOrders && (notification as GUINotificationWithOrders).Count > 1)
            {
                Singleton<Hintorial>.Me.Raise(HintorialType.NotificationFamilyOrder, new HintorialArgs("hintorial_notificationFamily", string.Empty));
            }
            if (type == NotificationType.CancelledOrder || type == NotificationType.CancelledFamilyOrder)
            {
                Singleton<Hintorial>.Me.Raise(HintorialType.NotificationOrderCancelled, new HintorialArgs("hintorial_notificationCancel", string.Empty));
            }
        }
    }

    /// <summary>
    /// Returns null, so nothing is shown, unless the argument is a Recipe.
    /// </summary>
    GUINotificationWithOrders SendOrderNotification(object o, OrderNotificationType type)
    {
        Recipe recipe = o as Recipe;
        if (recipe == null)
        {
            return null;
        }

        var n = SpawnOrderNotification();
        n.ShowOrder(recipe, type, Constants.Me.NotificationDuration, transform.position);
        return n;
    }

    GUINotificationWithOrders SendFamilyNotification(object o, OrderNotificationType type)
    {
        // Returns null, so nothing is shown, unless the argument is a List<Recipe>.
        var recipes = o as List<Recipe>;
        if (recipes == null)
        {
            return null;
        }

        var n = SpawnOrderNotification();
        n.ShowOrders(recipes, type, Constants.Me.NotificationDuration, transform.position);
        return n;
    }

    GUINotificationFameLevel SendFameNotification(object o)
    {
        // Expects a [previous, next] level pair; a wrong type, a wrong length or an unchanged
        // level shows nothing.
        var arr = o as int[];
        if(arr == null)
        {
            return null;
        }

        if(arr.Length != 2)
        {
            return null;
        }

        if(arr[0] == arr[1])
        {
            return null;
        }

        var n = SpawnNotification<GUINotificationFameLevel>(famelTemplate);
        n.ShowStars(arr, transform.position);
        Singleton<Hintorial>.Me.Raise(HintorialType.FirstFameLevel, new HintorialArgs("hintorial_notificationFameLevel", string.Empty));

        return n;
    }

    GUINotificationReview SendReviewNotification(object o)
    {
        RecipeHistory rh = o as RecipeHistory;
        if (rh == null)
        {
            return null;
        }

        GUINotificationReview n = SpawnNotification<GUINotificationReview>(reviewTemplate);
        n.ShowReview(rh, transform.position);        
        Singleton<Hintorial>.Me.Raise(HintorialType.NotificationSocial, new HintorialArgs("hintorial_notificationReview", string.Empty));
        return n;
    }

    GUINotificationSocket SpawnSocket()
    {
        // Reparenting keeps local layout; the socket then starts at x socketOffset, level with the
        // panel's y.
        var got = Instantiate(socketTemplate);
        got.transform.SetParent(transform, false);
        got.transform.position = new Vector3(socketOffset, transform.position.y, 0);
        return got;
    }

    void RemoveEmptySockets()
    {
        // Copied to a list so the same sockets are both destroyed and removed from spawnedSockets.
        List<GUINotificationSocket> toRemove = spawnedSockets.Where(x => x.Empty).ToList();
        toRemove.ForEach(x => x.Destroy());
        spawnedSockets.RemoveAll(x => toRemove.Contains(x));
    }

    /// <summary>
    /// Returns a y for a new socket of the given height: the panel's y when the stack is empty,
    /// else one spacing below the lowest target bottom.
    /// </summary>
    float GetNextSocketYPosition(float height)
    {
        if (spawnedSockets.Count == 0)
        {
            return transform.position.y;
        }

        float result = spawnedSockets.Min(x => x.TargetBottomVerticalPositionInWorldSpace) - verticalSpacing * GUIKitchen.Me.Scale;
        // For example, with the lowest bottom at 120, spacing 8 and scale 1, the result is 112; a
        // height of 150 exceeds that, so the code looks for room higher up.
        if (result < height)
        {
            // Re-sorts spawnedSockets top-down in place as a side effect. It then prefers room
            // above the highest socket, then the first gap between neighbours larger than height.
            spawnedSockets = spawnedSockets.OrderByDescending(x => x.TargetTopVerticalPositionInWorldSpace).ToList();            
            if (transform.position.y - spawnedSockets[0].transform.position.y > height)
            {
               return transform.position.y;
            }
            for (int i = 0; i < spawnedSockets.Count - 1; i++)
            {
                var gap = spawnedSockets[i].TargetBottomVerticalPositionInWorldSpace - spawnedSockets[i + 1].TargetTopVerticalPositionInWorldSpace;
                if (gap > height)
                {
                    return spawnedSockets[i].TargetBottomVerticalPositionInWorldSpace - verticalSpacing * GUIKitchen.Me.Scale;
                }
            }
        }

        return result;
    }

    IEnumerator PutNotificationInSocket(GUINotificationBase notif)
    {
        GUINotificationSocket socket = SpawnSocket();
        socket.Adopt(notif);
        // StartCoroutine runs up to this first yield at once, so the notification is already
        // inside its socket when the caller shows it. The socket is queued after two end-of-frame
        // waits, and empty sockets are pruned at that point.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();                
        RemoveEmptySockets();
        awaitingSockets.Add(socket);
    }

    IEnumerator BringNewNotification(GUINotificationSocket socket)
    {
        blockNotificationChanges = true;
        // Default target is the panel's own position, the top of the stack.
        var runToPosition = new Vector3(transform.position.x, transform.position.y, 0);
        var notify = socket.notification as GUINotificationWithOrders;
        bool replaced = false;
        // A cancellation takes over the slot of an overtime notice for the same recipe: it slides
        // in at that socket's y and breaks the old one, so no other socket moves.
        if (notify != null && notify.Type == OrderNotificationType.Cancelled)
        {
            foreach (var s in spawnedSockets)
            {
                var notify2 = s.notification as GUINotificationWithOrders;
                if (notify2 != null)
                {
                    if (notify2.MyRecipe == notify.MyRecipe && notify2.Type == OrderNotificationType.Overtime)
                    {
                        runToPosition.y = s.transform.position.y;
                        s.notification.Break();
                        replaced = true;
                        break;
                    }
                }
            }
        }
        if (!replaced)
        {
            // Otherwise every socket shifts down by the new socket's height plus spacing to free
            // the top.
            MoveExistingNotificationsDown(socket.HeightInWorldSpace);
        }
        socket.RunToPositionHorizontal(runToPosition);        
        spawnedSockets.Add(socket);
        // Matches the socket's half-second move before the next change may start.
        yield return new WaitForSecondsRealtime(0.5f);
        blockNotificationChanges = false;
    }

    T SpawnNotification<T>(T template) where T : GUINotificationBase
    {
        // Instantiated unparented; PutNotificationInSocket reparents it under a new socket.
        T got = Instantiate(template);        
        StartCoroutine(PutNotificationInSocket(got));
        return got;
    }

    GUINotificationWithOrders SpawnOrderNotification()
    {
        return SpawnNotification(ordersNotificationTemplate);
    }

    /// <summary>
    /// Joins localized recipe names with ", ", for example "A, B, C"; an empty list gives an empty
    /// string.
    /// </summary>
    public static string RecipeListToString(List<Recipe> list)
    {
        string rtn = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            rtn += Localization.Get(list[i]) + (i == list.Count - 1 ? string.Empty : ", " );
        }
        return rtn;
    }

    void MoveExistingNotificationsDown(float height)
    {
        foreach (var socket in spawnedSockets)
        {                        
            // Each target is computed from the socket's current y rather than its target, so a
            // socket still moving is pushed from where it is now.
            socket.RunToPositionVertical(new Vector3(transform.position.x, socket.transform.position.y - height - verticalSpacing, 0));
        }
    }

    void MoveNotificationUp(GUINotificationSocket socket, float height)
    {
        socket.RunToPositionVertical(new Vector3(transform.position.x, socket.transform.position.y + height + verticalSpacing, 0));
    }

    IEnumerator ClearSocket(GUINotificationSocket socket)
    {
        blockNotificationChanges = true;
        int index = spawnedSockets.IndexOf(socket);
        // Update starts this inside its foreach over spawnedSockets; waiting a frame before Remove
        // keeps the list from changing during that enumeration, which would throw.
        yield return new WaitForEndOfFrame();
        spawnedSockets.Remove(socket);
        socket.Destroy();
        // Destroy takes effect at the end of the frame, so the removed socket's position and
        // height can still be read here; sockets below it move up by its height plus spacing.
        foreach (var s in spawnedSockets.Where(x => x.transform.position.y < socket.transform.position.y))
        {
            MoveNotificationUp(s, socket.HeightInWorldSpace);
        }
        yield return new WaitForSecondsRealtime(0.5f);
        blockNotificationChanges = false;
    }

    /// <summary>
    /// Breaks every overtime notice for the given recipe one second later, through
    /// CoroutineManager; the notice's socket is then cleared by Update.
    /// </summary>
    public void CheckForOvertime(Recipe r)
    {
        foreach (var s in spawnedSockets)
        {
            var n = s.notification as GUINotificationWithOrders;
            if (n != null)
            {
                if (n.MyRecipe == r && n.Type == OrderNotificationType.Overtime)
                {
                    LanleTix.Singleton<CoroutineManager>.Me.StartWaitForSeconds(() => 
                    {
                        n.Break();
                    }, 1f);
                }
            }
        }
    }

    void Update()
    {
        // At most one queued socket is brought in per frame; BringNewNotification sets the block
        // flag at once, so the next one waits until that move is done.
        if (awaitingSockets.Count > 0 && !blockNotificationChanges)
        {
            StartCoroutine(BringNewNotification(awaitingSockets[0]));
            awaitingSockets.RemoveAt(0);
        }

        if (!blockNotificationChanges)
        {
            foreach (var s in spawnedSockets)
            {
                if (s.Empty)
                {
                    StartCoroutine(ClearSocket(s));                                        
                }
            }
        }
    }
}
