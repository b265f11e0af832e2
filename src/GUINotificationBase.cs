/*
 * Base for notification widgets. Appear is a coroutine that waits until the parent's x nears the
 * target, then fades the canvas group in. It holds the widget visible, fades it out while sliding
 * the parent right, and destroys the object. DisplayProgress reports the phase: 0 to 0.2 while
 * fading in, 0.2 to 0.8 while visible, and 0.8 to 1 while fading out. Break cuts the visible phase
 * short and halves the fade-out.
 */
using System.Collections;
using UnityEngine;

public class GUINotificationBase : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup canvasGroup;

    bool stop = false;

    protected float startWidth = 300;

    public float DisplayProgress { get; private set; }

    public void Break()
    {
        stop = true;
    }

    void Start()
    {
        canvasGroup.alpha = 0;
    }

    protected IEnumerator Appear(float appearAtX, float appearingTime, float visibleTime, float fadeOutTime)
    {
        canvasGroup.alpha = 0;
        // Waits while the parent is more than 100 units left of appearAtX; for example, appearAtX
        // 500 waits until x reaches 400.
        while(transform.parent.position.x < appearAtX - 100)
        {
            yield return null;
        }        

        float passedTime = 0, progress = 0;
        while (passedTime < appearingTime)
        {
            progress = passedTime / appearingTime;
            canvasGroup.alpha = progress;
            passedTime += Time.unscaledDeltaTime;
            DisplayProgress = progress * 0.2f;
            yield return null;
        }

        canvasGroup.alpha = 1;

        passedTime = 0;
        if (visibleTime < 0)
        {
            visibleTime = 600; // if visibleTime < 0 then message lifetime will be only 10 min
        }

        while (passedTime < visibleTime)
        {
            if (stop)
                break;
            passedTime += Time.unscaledDeltaTime;
            progress = passedTime / visibleTime;
            DisplayProgress = 0.2f + progress * 0.6f;
            yield return null;
        }
        passedTime = 0;

        if (stop)
            fadeOutTime *= 0.5f;

        Vector3 startPosition = transform.parent.localPosition;

        while (passedTime < fadeOutTime)
        {
            progress = passedTime / fadeOutTime;
            float regress = 1 - progress;
            canvasGroup.alpha = regress; 
            passedTime += Time.unscaledDeltaTime;
            // Slides the parent up to 100 local units right in step with the fade.
            transform.parent.localPosition = new Vector3(startPosition.x + 100 * progress, startPosition.y, startPosition.z);
            DisplayProgress = 0.8f + progress * 0.2f;
            yield return null;
        }
        // Once destroyed, Unity's null check makes sockets and slots holding this widget read as
        // empty, which is how the panel finds finished notifications.
        Destroy(gameObject);
    }
}
