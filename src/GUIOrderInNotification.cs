/*
 * Fills one order entry inside a notification with the recipe's image, plus a localized label and
 * a background sprite chosen by the notification type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class GUIOrderInNotification : MonoBehaviour
{
    [SerializeField]
    protected Image image;
    [SerializeField]
    protected Image background;
    [SerializeField]
    protected Text label;

    [SerializeField]
    private Sprite standard;
    [SerializeField]
    private Sprite standardMod;

    [SerializeField]
    private Sprite newly;
    [SerializeField]
    private Sprite newlyMod;

    [SerializeField]
    private Sprite overtime;
    [SerializeField]
    private Sprite overtimeMod;

    public virtual void Show(Recipe r, OrderNotificationType type)
    {
        image.sprite = r.image;
        // Other types, such as Cancelled, leave the label and background as set on the template.
        // Only Overtime changes the label color.
        switch(type)
        {
            case OrderNotificationType.NearEnd:
                label.text = Localization.Get("notify_minute_left");
                background.sprite = standard;
                break;

            case OrderNotificationType.New:
                label.text = Localization.Get("notify_new_order");
                background.sprite = newly;
                break;

            case OrderNotificationType.Overtime:
                label.text = Localization.Get("notify_overtime");
                label.color = new Color(0.98f, 0.79f, 0.52f);
                background.sprite = overtimeMod;
                
                break;
        }
    }
}
