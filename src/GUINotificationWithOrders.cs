/*
 * Shows one order notification that holds one or more recipe entries and keeps a time ribbon
 * counting down for the first recipe. Each entry is spawned from a template as a child of this
 * object. ShowOrder and ShowOrders fill the notification, record MyRecipe and Type, place the
 * ribbon and start the inherited Appear coroutine. Update then reads the tracked recipe's
 * remaining time every frame to refresh the ribbon text and sprite. Cancel notifications spawn
 * cancel entries, hide the ribbon and set no tracked recipe.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DarkTonic.MasterAudio;

public class GUINotificationWithOrders : GUINotificationBase
{
    [SerializeField]
    private GUIOrderInNotification orderTemplate;
    [SerializeField]
    private GUICancelOrderInNotification cancelTemplate;

    [SerializeField]
    private Image background;
    [SerializeField]
    private Image timeRibbon;
    [SerializeField]
    private Text textOnTheTimeRibbon;

    [SerializeField]
    private RectTransform oneDishRibbonPosition;
    [SerializeField]
    private RectTransform multipleDishRibbonPosition;

    private Recipe oneTrackedRecipe;
    [SerializeField]
    private Sprite greenRibbon;
    [SerializeField]
    private Sprite orangeRibbon;
    [SerializeField]
    private Sprite redRibbon;

    /// <summary>
    /// Holds every spawned order and cancel entry; Count reports how many recipes this notification
    /// shows.
    /// </summary>
    private List<MonoBehaviour> spawnedOrders = new List<MonoBehaviour>();

    public Recipe MyRecipe { get; private set; }
    public int Count { get { return spawnedOrders.Count; } }
    public OrderNotificationType Type { get; private set; }

    public void ShowOrder(Recipe r, OrderNotificationType type, float time, Vector3 atPosition)
    {
        MyRecipe = r;
        Type = type;

        // A cancel hides the ribbon and does not set the tracked recipe, so Update leaves the
        // ribbon alone.
        if (type == OrderNotificationType.Cancelled)
        {
            SpawnCancel(r);
            timeRibbon.gameObject.SetActive(false);
        }
        else
        {
            SpawnOrder(r, type);
            // no time ribbon
            if (!SandboxManager.Me.IsSandBox)
            {
                timeRibbon.gameObject.SetActive(true);
            }
            else
            {
                timeRibbon.gameObject.SetActive(false);
            }
            timeRibbon.transform.localPosition = oneDishRibbonPosition.localPosition;
            // Moving the ribbon to the last sibling draws it over the spawned entry, which was
            // added as an earlier child.
            timeRibbon.transform.SetAsLastSibling();

            oneTrackedRecipe = r;
        }

        background.gameObject.SetActive(false);

        PlaySound(type);

        StartCoroutine(Appear(atPosition.x, 0.5f, time, 0.5f));
    }
    public void ShowOrders(List<Recipe> list, OrderNotificationType type, float time, Vector3 atPosition)
    {
        // The list must hold at least one recipe, since list[0] is read first. Unlike ShowOrder,
        // no sound is played and the background is left as it is. The ribbon also shows for
        // non-cancelled types even in sandbox mode.
        MyRecipe = list[0];
        Type = type;

        foreach (var r in list)
        {
            if (type == OrderNotificationType.Cancelled)
            {
                SpawnCancel(r);
            }
            else
            {
                SpawnOrder(r, type);
            }
        }

        timeRibbon.gameObject.SetActive(!(type == OrderNotificationType.Cancelled));
        if (type != OrderNotificationType.Cancelled && list.Count > 0)
        {
            oneTrackedRecipe = list[0];
            timeRibbon.transform.localPosition = multipleDishRibbonPosition.localPosition;
            timeRibbon.transform.SetAsLastSibling();
        }

        // Overtime passes -1 as the time argument to Appear instead of the caller's value.
        if (type == OrderNotificationType.Overtime)
        {
            time = -1;
        }

        StartCoroutine(Appear(atPosition.x, 0.5f, time, 0.5f));
    }

    private GUIOrderInNotification SpawnOrder(Recipe r, OrderNotificationType notification)
    {
        GUIOrderInNotification go = Instantiate(orderTemplate);
        go.Show(r, notification);
        // SetParent with worldPositionStays false keeps the template's local layout under this
        // notification.
        go.transform.SetParent(transform, false);
        spawnedOrders.Add(go);
        return go;
    }
    private GUICancelOrderInNotification SpawnCancel(Recipe r)
    {
        GUICancelOrderInNotification go = Instantiate(cancelTemplate);
        go.Show(r);
        go.transform.SetParent(transform, false);
        spawnedOrders.Add(go);
        return go;
    }

    private void SetRibbonSprite(Sprite sprite)
    {
        // Assigning only on change avoids setting the sprite again on every frame from Update.
        if (timeRibbon.sprite != sprite)
        {
            timeRibbon.sprite = sprite;
        }
    }
    private void Update()
    {
        if (oneTrackedRecipe)
        {
            float time = oneTrackedRecipe.RemainingTime;
            textOnTheTimeRibbon.text = Recipe.TimeToMinuteString(time);

            // Example: 75 seconds left gives green, 30 gives orange, and 0 or less, such as -5
            // after running over, gives red.
            if (time > 60)
            {
                SetRibbonSprite(greenRibbon);
            }
            else if (time > 0)
            {
                SetRibbonSprite(orangeRibbon);
            }
            else
            {
                SetRibbonSprite(redRibbon);
            }
        }
    }



    private void PlaySound(OrderNotificationType ont)
    {
        // Only New and Overtime play a sound; NearEnd and Cancelled notifications are silent.
        switch(ont)
        {
            case OrderNotificationType.New:
                MasterAudio.PlaySoundAndForget("NewOrder");
                break;

            case OrderNotificationType.Overtime:
                MasterAudio.PlaySoundAndForget("OrderOvertime");
                break;

        }     
    }
}
