/*
 * Aims the mop stick each physics step at the player's hand spawn point when not following the
 * grabber, and otherwise at its look target raised by 0.1. It also tracks oscillation as a
 * decaying sum of per-step angle changes.
 */
using UnityEngine;

public class MopStick : MonoBehaviour
{
    // Variables
    public float speed = 3;
    private Vector3 lastAngle = Vector3.zero;

    [HideInInspector]
    public GameObject startLookAtTarget;
    public GameObject lookAtTarget;

    public Mop mop;
    public bool FollowingGrabber;
    public float oscillation;
    // Use this for initialization

    void Awake()
    {
        startLookAtTarget = lookAtTarget;
    }

    void FixedUpdate()
    {
        // Decays by 0.8 per step, so a single 10 degree swing falls to 8, then 6.4.
        oscillation = oscillation * 0.8f;
        if (lastAngle != Vector3.zero)
        {
            oscillation += Vector3.Angle(lastAngle, transform.rotation.eulerAngles);
        }
        lastAngle = transform.rotation.eulerAngles;

        if (FollowingGrabber == false)
        {
            transform.LookAt(Player.Me.HandSpawnPoint.transform);
            lookAtTarget = startLookAtTarget;
        }
        else
        {
            transform.LookAt(lookAtTarget.transform.position + new Vector3(0, 0.1f, 0));
        }
    }
}
