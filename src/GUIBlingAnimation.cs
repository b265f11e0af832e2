/*
 * Slides a RectTransform from startPosition to endPosition over movementTime, holds it there for
 * pauseTime, then jumps back and repeats forever.
 */
using UnityEngine;

public class GUIBlingAnimation : MonoBehaviour
{
    public Vector2 startPosition;
    public Vector2 endPosition;

    public float movementTime = 0.5f;
    public float pauseTime = 2f;

    private float timePassed;

    void Update()
    {
        timePassed += Time.deltaTime;

        RectTransform rect = (RectTransform)transform;

        // Lerp clamps t at 1, so the rect stays at endPosition during the pause. With the
        // defaults, each cycle lasts about 2.5 seconds.
        rect.anchoredPosition = Vector2.Lerp(startPosition, endPosition, timePassed / movementTime);

        if (timePassed > movementTime + pauseTime)
        {
            timePassed = 0;
        }
    }
}
