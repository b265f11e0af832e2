/*
 * Draws a found path as a row of evenly spaced dot objects and runs a ghost dot that steps along
 * them as a pulse. Start builds a fixed pool of DotsCount inactive dots under a container object.
 * The start and end waypoint objects are reused as the first and last slots of that pool. Each
 * successful path callback from the base class calls DrawDots, which positions and activates pool
 * entries along the polyline and starts or restarts the Impuls coroutine. numberOfActiveDots is
 * written by DrawDots and read by Impuls to know how far the pulse runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class HighlightedPathDots : HighlightedPath
{
    [SerializeField]
    private GameObject dotPrefab;
    [SerializeField]
    private GameObject dotGhostPrefab;
    [SerializeField, Range(0f, 1f)]
    private float distanceBetweenDots = 0.2f;
    [SerializeField]
    private int dotsCount = 100;
    [SerializeField]
    private float impulsAnimationSpeed = 0.1f;
    /// <summary>
    /// Pool of DotsCount objects built once in Start; slot 0 holds startDot when a start prefab is
    /// set, and the last slot always holds endDot.
    /// </summary>
    private List<GameObject> dots = new List<GameObject>();
    private Coroutine impulsCoroutine;
    private GameObject parent;
    private GameObject startDot;
    private GameObject endDot;
    private GameObject ghostDot;
    /// <summary>
    /// Number of dot positions the last DrawDots pass computed; it keeps counting past dots.Count
    /// when the path is longer than the pool covers, so readers clamp it.
    /// </summary>
    private int numberOfActiveDots;
    public GameObject DotPrefab
    {
        get { return dotPrefab; }
        set { dotPrefab = value; }
    }
    public GameObject DotGhostPrefab
    {
        get { return dotGhostPrefab; }
        set { dotGhostPrefab = value; }
    }
    public float DistanceBetweenDots
    {
        get { return distanceBetweenDots; }
        set { distanceBetweenDots = value; }
    }
    public int DotsCount
    {
        get { return dotsCount; }
        set { dotsCount = value; }
    }
    public float ImpulsAnimationSpeed
    {
        get { return impulsAnimationSpeed; }
        set { impulsAnimationSpeed = value; }
    }
    protected override void Start()
    {
        if (DotPrefab == null)
        {
            throw new NullReferenceException("Dot prefab is null.");
        }

        // base.Start issues the path request, but FindPath yields a frame before calling back, so
        // the pool built below is ready before DrawDots runs.
        base.Start();
        parent = new GameObject();
        // The container hangs off the PathController rather than this object, so dots are placed
        // purely by world position.
        parent.transform.SetParent(PathController.Me.transform);
        if (StartWaypointPrefab != null)
        {
            startDot = Instantiate(StartWaypointPrefab, parent.transform);
        }
        if (EndWaypointPrefab != null)
        {
            endDot = Instantiate(EndWaypointPrefab, parent.transform);
        }
        else
        {
            // With no end prefab an empty object still fills the end slot, so endDot is non-null
            // after Start and Show, Hide and the last-slot logic use it without a check.
            endDot = new GameObject();
            endDot.transform.SetParent(parent.transform);
        }

        if (DotGhostPrefab != null)
        {
            ghostDot = Instantiate(DotGhostPrefab, parent.transform);
        }
        else
        {
            ghostDot = new GameObject();
            ghostDot.transform.SetParent(parent.transform);
        }

        for (int i = 0; i < DotsCount; i++)
        {
            GameObject dot = null;

            if (startDot != null && i == 0)
            {
                dot = startDot;
            }
            else if (endDot != null && i == DotsCount - 1)
            {
                dot = endDot;
            }
            else
            {
                dot = Instantiate(DotPrefab, parent.transform);
            }

            dot.SetActive(false);
            dots.Add(dot);
        }
    }
    protected override void OnPathFound(Vector3[] path, bool successful)
    {
        base.OnPathFound(path, successful);
        if (successful)
        {
            DrawDots();
        }
    }
    /// <summary>
    /// Создает и отображает дотсы.
    /// </summary>
    private void DrawDots()
    {
        if (IsPath(Path))
        {
            // Offset from a segment's start to its first dot, carried across corners so the
            // spacing stays even along the whole path.
            float delta = 0;
            numberOfActiveDots = 0;
            for (int i = 0; i < Path.Length; i++)
            {
                if (i < Path.Length - 1)
                {
                    var distanceBetweenTwoPathPoints = Vector3.Distance(Path[i], Path[i + 1]) - delta;
                    // Example: spacing 0.2, a 0.5 segment and delta 0 give floor(2.5) = 2, and the
                    // inclusive loop below places three dots at 0, 0.2 and 0.4.
                    var dotsCountBetweenTwoPoints = Mathf.Floor(distanceBetweenTwoPathPoints / DistanceBetweenDots);
                    var direction = Vector3.Normalize(Path[i + 1] - Path[i]);
                    for (float j = 0; j <= dotsCountBetweenTwoPoints; j++)
                    {
                        if (numberOfActiveDots < dots.Count)
                        {
                            var dotPosition = (j * DistanceBetweenDots + delta) * direction + Path[i];

                            int dotIndex = numberOfActiveDots;
                            // The final dot of the last segment goes into the end slot instead of
                            // the next running index, so the end waypoint object marks the path's
                            // end.
                            if (i == Path.Length - 2 && j == dotsCountBetweenTwoPoints)
                            {
                                dotIndex = DotsCount - 1;
                            }
                            dots[dotIndex].SetActive(true);
                            // The 0.01 lift on y keeps the dots just above the path points.
                            dots[dotIndex].transform.position = new Vector3(dotPosition.x, dotPosition.y + 0.01f, dotPosition.z);
                        }

                        // Counted even when the pool is exhausted, which is why numberOfActiveDots
                        // can exceed dots.Count.
                        numberOfActiveDots++;
                    }

                    // Continuing the example, 0.5 % 0.2 leaves 0.1, so delta becomes 0.1 and the
                    // next segment's first dot lands 0.2 from the last one.
                    delta = DistanceBetweenDots - (distanceBetweenTwoPathPoints % DistanceBetweenDots);
                }
            }

            // Clears leftovers from a longer previous path; it starts at numberOfActiveDots - 1
            // because that index was redirected to the end slot this pass, and it stops before the
            // end slot itself.
            for (int i = numberOfActiveDots - 1; i < dots.Count - 1; i++)
            {
                dots[i].SetActive(false);
            }

            if (ghostDot != null)
            {
                if (impulsCoroutine == null)
                {
                    impulsCoroutine = StartCoroutine(Impuls());
                }

                // When the first two path points moved beyond MaxDistanceBetweenWaypoints, the
                // pulse restarts from the beginning instead of continuing mid-way.
                if (!IsPathCompatibility(MaxDistanceBetweenWaypoints))
                {
                    StopCoroutine(impulsCoroutine);
                    impulsCoroutine = StartCoroutine(Impuls());
                }
            }
        }
    }
    /// <summary>
    /// Создает импульс дотсов.
    /// </summary>
    /// <returns></returns>
    private IEnumerator Impuls()
    {
        int ghostIndex = 0;
        while (true)
        {
            if (IsPath(Path))
            {
                // On reaching the end of the placed dots, clamped to the pool size, the ghost
                // hides and the pulse rests for DelayAfterCompletedImpuls before starting over.
                if (ghostIndex >= Mathf.Min(numberOfActiveDots, dots.Count))
                {
                    ghostIndex = 0;
                    ghostDot.SetActive(false);
                    yield return new WaitForSeconds(DelayAfterCompletedImpuls);
                }

                if (!ghostDot.activeSelf)
                {
                    ghostDot.SetActive(true);
                }

                // Index 0 is never visited and inactive slots are passed without waiting; each
                // visited dot is hidden while the ghost stands in its place for
                // ImpulsAnimationSpeed seconds, then shown again.
                if (ghostIndex > 0 && dots[ghostIndex].activeSelf)
                {
                    var currentDot = dots[ghostIndex];
                    currentDot.SetActive(false);
                    ghostDot.transform.position = currentDot.transform.position;
                    yield return new WaitForSeconds(ImpulsAnimationSpeed);
                    currentDot.SetActive(true);
                    ghostIndex++;
                }
                else
                {
                    ghostIndex++;
                }
            }
            else
            {
                // The pulse ends once Path no longer has two points.
                break;
            }
        }
    }
    [ContextMenu("Show")]
    public override void Show()
    {
        base.Show();
        // Toggling the container shows or hides every pooled dot at once; the start and end dots
        // are set explicitly as well.
        parent.SetActive(true);
        if (startDot != null)
        {
            startDot.SetActive(true);
        }
        endDot.SetActive(true);
    }
    [ContextMenu("Hide")]
    public override void Hide()
    {
        base.Hide();
        parent.SetActive(false);
        if (startDot != null)
        {
            startDot.SetActive(false);
        }
        endDot.SetActive(false);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Destroying the container also removes the pooled dots, since they are its children.
        Destroy(parent);
        Destroy(endDot);
        Destroy(startDot);
    }
}
