/*
 * Draws a found path as a LineRenderer with optional start and end markers, and pulses a "_Fill"
 * value on the line's material in a loop. Start instantiates the line and markers under the
 * PathController singleton. On each successful OnPathFound, DrawLine copies the path into them and
 * makes sure the pulse coroutine is running. Show, Hide and OnDestroy act on those instances
 * alongside the base class.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;

public sealed class HighlightedPathLine : HighlightedPath
{
    [SerializeField]
    private LineRenderer linePrefab;
    [SerializeField]
    private float impulsAnimationTime = 1.0f;
    private Coroutine impulsCoroutine;
    private LineRenderer line;
    private GameObject startLine;
    private GameObject endLine;
    
    public LineRenderer LinePrefab
    {
        get { return linePrefab; }
        set { linePrefab = value; }
    }
    /// <summary>
    /// Duration of one impulse animation.
    /// </summary>
    public float ImpulsAnimationTime
    {
        get { return impulsAnimationTime; }
        set { impulsAnimationTime = value; }
    }
#region Life cycle (Start, OnPathFound)
    protected override void Start()
    {
        if (LinePrefab == null)
        {
            // The line is required; the markers below are optional.
            throw new System.NullReferenceException("Line prefab is null.");
        }

        base.Start();

        var p = LanleTix.Singleton<PathController>.Me.transform;

        // The instances are parented to the PathController, not to this object, so OnDestroy must
        // remove them itself.
        line = Instantiate(LinePrefab, p);

        if (StartWaypointPrefab != null)
        {
            startLine = Instantiate(StartWaypointPrefab, p);
        }

        if (EndWaypointPrefab != null)
        {
            endLine = Instantiate(EndWaypointPrefab, p);
        }
    }

    protected override void OnPathFound(Vector3[] path, bool successful)
    {
        base.OnPathFound(path, successful);

        if (successful)
        {
            DrawLine();

        }
    }
#endregion

    /// <summary>
    /// Draw Line and start and end line.
    /// </summary>
    private void DrawLine()
    {
        if (line && IsPath(Path))
        {
            for (var i = 0; i < Path.Length; i++)
            {
                // This edits Path in place. Every call lifts the stored points 0.01 on y.
                Path[i] = new Vector3(Path[i].x, Path[i].y + 0.01f, Path[i].z);
            }

            line.positionCount = Path.Count();
            line.SetPositions(Path); //SeT them to the line renderer

            if (startLine != null) {
                // Markers sit a further 0.01 above the already lifted end points.
                startLine.transform.position = Path[0] + Vector3.up * 0.01f;
            }

            if (endLine != null) {
                endLine.transform.position = Path[Path.Length - 1] + Vector3.up * 0.01f;
            }

            if (impulsCoroutine == null)
            {
                impulsCoroutine = StartCoroutine(Impuls());
            }

            // If the path fails the spacing check, the running pulse is restarted so that a new
            // cycle begins.
            if(!IsPathCompatibility(MaxDistanceBetweenWaypoints))
            {
                StopCoroutine(impulsCoroutine);
                impulsCoroutine = StartCoroutine(Impuls());
            }
        }
    }


#region Animations
    /// <summary>
    /// Repeats forever: tweens "_Fill" from 0 to 1 over ImpulsAnimationTime, then waits
    /// DelayAfterCompletedImpuls. It exits once IsPath no longer accepts Path.
    /// </summary>
    private IEnumerator Impuls()
    {
        while (true)
        {
            if (IsPath(Path))
            {
                var currentValue = 0f;

                var tween = DOTween.To(() => currentValue, (x) => {
                    currentValue = x;
                    line.material.SetFloat("_Fill", currentValue);
                }, 1f, ImpulsAnimationTime);

                yield return tween.WaitForCompletion();
                yield return new WaitForSeconds(DelayAfterCompletedImpuls);
            }
            else
            {
                break;
            }
        }
    }
#endregion

    [ContextMenu("Show")]
    public override void Show()
    {
        // Nothing is shown before Start has created the line.
        if (line == null)
        {
            return;
        }
        base.Show();
        line.gameObject.SetActive(true);

        if (endLine != null) { endLine.SetActive(true); }
        if (startLine != null) { startLine.SetActive(true); }
    }

    [ContextMenu("Hide")]
    public override void Hide()
    {
        if (line == null)
        {
            return;
        }

        base.Hide();
        line.gameObject.SetActive(false);

        if (endLine != null) { endLine.SetActive(false); }
        if (startLine != null) { startLine.SetActive(false); }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (line != null) { Destroy(line.gameObject); }


        Destroy(endLine);
        Destroy(startLine);
    }
}
