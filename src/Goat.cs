/*
 * Drives a NavMeshAgent that wanders in random hops while alert and animates off-mesh link
 * crossings as jumps. Alert, also triggered by the G key, starts a 20-second timer that Update
 * counts down. While alert, Update picks a new nearby NavMesh point whenever no destination is set
 * or the current one is reached. Reaching an off-mesh link starts Jump, which moves the agent
 * along an arc and then completes the link.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class Goat : MonoBehaviour
{
    [SerializeField] private Animator animator;
    [SerializeField] private NavMeshAgent nav;
    [SerializeField] private Transform target;
    [SerializeField] private LayerMask mask;

    public float firstRadius;
    public float secondRadius;
    public float successDistance;

    private Vector3 destination;
    private bool wasSet;
    private bool isJumping;

    public void Alert()
    {
        IsAlert = true;
        AlertTimeRemaining = 20f;
        // Clearing wasSet makes the next alert frame choose a fresh destination right away.
        wasSet = false;
    }

    private bool _isAlert;
    public bool IsAlert
    {
        get
        {
            return _isAlert;
        }
        set
        {
            _isAlert = value;
            animator.SetBool("Alert", value);
        }
    }

    public float AlertTimeRemaining { get; private set; }

    private void Start()
    {
        wasSet = false;
    }

    private void OnDisable()
    {
        isJumping = false;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            Alert();
        }

        if (AlertTimeRemaining > 0f)
        {
            AlertTimeRemaining -= Time.deltaTime;
            if (AlertTimeRemaining < 0f)
            {
                IsAlert = false;
                AlertTimeRemaining = 0f;
            }
        }

        if (IsAlert)
        {
            // Distance ignores height, so being within successDistance on the XZ plane counts as
            // arrival.
            if (!wasSet || Vector2.Distance(new Vector2(transform.position.x, transform.position.z),
                       new Vector2(destination.x, destination.z)) <= successDistance)
            { 
                wasSet = false;
                // Two fixed-length random offsets are added, so hop length ranges from the
                // difference to the sum of the radii; radii 5 and 2 give 3 to 7 units.
                var dir = Random.insideUnitCircle.normalized * firstRadius;
                var newDir = Random.insideUnitCircle.normalized * secondRadius;
                dir = dir + newDir;
                var offsetPos = new Vector3(transform.position.x + dir.x, 1.1f, transform.position.z + dir.y);

                NavMeshHit hit;
                // If no NavMesh point lies within 3 units, wasSet stays false and a new point is
                // tried next frame.
                bool checkObstacle = NavMesh.SamplePosition(offsetPos, out hit, 3f, NavMesh.AllAreas);
                if (checkObstacle)
                {
                    destination = hit.position;
                    nav.SetDestination(destination);
                    wasSet = true;

                    target.position = destination;
                }
            }
        }

        // Checked every frame while on a link, but only one Jump coroutine runs until the link
        // completes.
        if (nav.isOnOffMeshLink && !isJumping)
        {
            isJumping = true;
            StartCoroutine(Jump());
        }
    }

    IEnumerator Jump()
    {
        animator.SetBool("RunJump", true);
        NavMeshAgent agent = nav;
        var data = agent.currentOffMeshLinkData;
        Vector3 startPos = agent.transform.position;
        Vector3 endPos = data.endPos + Vector3.up * agent.baseOffset;
        // Arc height uses only the X distance, so a link that differs only in Z gets no arc.
        var height = Mathf.Abs(startPos.x - endPos.x) / 2f;

        // Duration is a quarter of the straight-line distance; an 8-unit link takes 2 seconds.
        float duration = Vector3.Distance(startPos, endPos) / 1f / 4f;
        float progress = 0f;
        while (progress < 1f)
        {
            // 4p(1 - p) is 0 at both ends and reaches the full height at p = 0.5.
            float yOffset = height * 4f * (progress - progress * progress);
            agent.transform.position = Vector3.Lerp(startPos, endPos, progress) + yOffset * Vector3.up;
            progress += Time.deltaTime / duration;
            yield return null;
        }
        animator.SetBool("RunJump", false);
        yield return new WaitForSeconds(0.2f);
        // The link is completed only after the short pause, and isJumping clears after that, so no
        // second jump starts on the same link.
        agent.CompleteOffMeshLink();
        isJumping = false;
    }
}
