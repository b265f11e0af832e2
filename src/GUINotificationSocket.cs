/*
 * A movable container for one notification, which the panel stacks vertically. Adopt activates it
 * and reparents the notification. The RunToPosition methods set TargetPosition and start a
 * half-second lerp; the horizontal and vertical variants first snap the other axis to the target.
 * Every move increments an ID, so any older lerp stops on its next frame. The target top and
 * bottom use the measured height, so the panel can lay out sockets by where they are heading.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUINotificationSocket : MonoBehaviour
{
    [SerializeField]
    private RectTransform bottom;

    /// <summary>
    /// Largest height measured so far; HeightInWorldSpace never reports less than an earlier
    /// reading.
    /// </summary>
    float maxHeight = 0;
    long currentCoroutineID = 0;

    public GUINotificationBase notification { get; private set; }

    public bool Empty
    {
        get
        {
            return notification == null;
        }
    }

    public Vector3 TargetPosition { get; private set; }

    public float CurrentTopVerticalPositionInWorldSpace
    {
        get { return transform.position.y; }
    }

    public float CurrentBottomVerticalPositionInWorldSpace
    {
        get { return bottom.position.y; }
    }

    public float HeightInWorldSpace
    {
        get
        {
            float current = CurrentTopVerticalPositionInWorldSpace - CurrentBottomVerticalPositionInWorldSpace;
            // Height is the world-space distance from this transform down to the bottom marker.
            if (current > maxHeight)
            {
                maxHeight = current;
                return current;
            }
            return maxHeight;
        }
    }

    public float TargetTopVerticalPositionInWorldSpace
    {
        get { return TargetPosition.y; }
    }

    public float TargetBottomVerticalPositionInWorldSpace
    {
        // For example, a target top of 500 and a height of 120 give a target bottom of 380.
        get { return TargetPosition.y - HeightInWorldSpace; }
    }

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

    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Adopt(GUINotificationBase notif)
    {
        gameObject.SetActive(true);
        notif.transform.SetParent(transform, false);
        notification = notif;
    }

    public void RunToPosition(Vector3 worldSpacePosition)
    {
        gameObject.SetActive(true);
        TargetPosition = worldSpacePosition;
        StartCoroutine(ToPosition(worldSpacePosition, 0.5f, ++currentCoroutineID));
    }

    public void RunToPositionHorizontal(Vector3 worldSpacePosition)
    {
        // Snaps y to the target at once, so only x is animated.
        transform.position = new Vector3(transform.position.x, worldSpacePosition.y, transform.position.z);
        gameObject.SetActive(true);
        TargetPosition = worldSpacePosition;
        StartCoroutine(ToPosition(worldSpacePosition, 0.5f, ++currentCoroutineID));
    }

    public void RunToPositionVertical(Vector3 worldSpacePosition)
    {
        // Snaps x to the target at once, so only y is animated.
        transform.position = new Vector3(worldSpacePosition.x, transform.position.y, transform.position.z);
        gameObject.SetActive(true);
        TargetPosition = worldSpacePosition;
        StartCoroutine(ToPosition(worldSpacePosition, 0.5f, ++currentCoroutineID));
    }

    protected IEnumerator ToPosition(Vector3 worldSpacePosition, float time, float coroutineID)
    {
        float passedTime = 0, progress = 0, inversedTime = 1 / time;
        Vector3 startPosition = transform.position;

        // Stops when a newer move has taken a higher ID; the lerp reads TargetPosition rather than
        // the parameter.
        while (progress < 1f && coroutineID == currentCoroutineID)
        {
            progress = passedTime * inversedTime;
            transform.position = Vector3.Lerp(startPosition, TargetPosition, progress);
            // Vector3.Lerp clamps progress at 1; with time 0.5 the move ends after half a second
            // of unscaled time, and each step adds at most one second.
            passedTime += Mathf.Clamp01(Time.unscaledDeltaTime);
            yield return null;
        }
    }
}
