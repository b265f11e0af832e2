/*
 * Drives a floor mop. Clicking it hands its grabber hand to the player. While it is in use, each
 * physics step pulls the mop head toward a floor target, clears paint beneath it, and drops the
 * held movable once the camera is more than 3.5 units away. Rotation and height are pinned every
 * step. The static IsActive flag is shared with the grabber hand, which clears it on throw.
 */
using UnityEngine;

public class Mop : Clickable
{
    // INTERNALS
    RaycastHit _hit;
    Quaternion StartRotation;

    // Variables
    [HeaderAttribute("Mop")]
    [SerializeField]
    float DistanceBetweenPlayer;

    // Public or getSet
    public MopTarget mopTarget;
    public MopStick mopStick;
    public Vector3 cleanPivot;
    public Rigidbody rb;
    public MopGrabberHand grabberHand;
    public BrushData ClearBrush;
    public static bool IsActive;
    public float CleanRange = 0.02f;
    public float FollowThreshold = 0.08f;
    public float FollowSpeed = 1.5f;
    private static Mop me;

    public static Mop Me { get { return me; } }

    void Start()
    {
        StartRotation = transform.localRotation;
        me = this;
    }

    /// <summary>
    /// Kinematic flags are cleared before the early return, so even a click that doesn't pick the
    /// mop up wakes both bodies.
    /// </summary>
    public override void OnLeftClick()
    {
        if (grabberHand.rb.isKinematic)
        {
            grabberHand.rb.isKinematic = false;
        }
        if (rb.isKinematic == true)
        {
            rb.isKinematic = false;
        }

        base.OnLeftClick();
        if (IsActive || Player.Me.ActiveMovable != null)
            return;

        // The grabber moves to the Clickable layer while held; the grabber's OnThrow resets it to
        // Default.
        grabberHand.gameObject.layer = LayerMask.NameToLayer("Clickable");
        ActionsManager.Me.Pick(grabberHand, () =>
        {
            mopStick.FollowingGrabber = false;
        }, null, true, false);

        mopStick.lookAtTarget = mopStick.startLookAtTarget;

        IsActive = true;
    }
    public override void OnHover(bool over, bool beforeClick, bool lookForRAnge = true)
    {
        // No hover outline while the mop is held.
        if (IsActive) return;
        base.OnHover(over, beforeClick);
    }

    private void FixedUpdate()
    {
        LockMopRotation();
        LockYPosition();
        if (!IsActive)
            return;
        FollowMopTarget();
        Cleaning();
        BreakDistance();
    }

    void FollowMopTarget()
    {
        // The force grows with the gap to the target; a gap of 0.2 at FollowSpeed 1.5 gives a
        // force of 7.5.
        Vector3 target = new Vector3(mopTarget.transform.position.x, 0, mopTarget.transform.position.z);

        if (Vector3.Distance(mopTarget.transform.position, transform.position) > FollowThreshold)
        {
            rb.AddForce((target - transform.position) * 25 * FollowSpeed);
        }
    }

    void LockMopRotation()
    {
        transform.localRotation = StartRotation;
    }

    void LockYPosition()
    {
        this.transform.position = new Vector3(this.transform.position.x, 0.045f, this.transform.position.z);
    }

    void Cleaning()
    {
            // Casts CleanRange along the mop's back axis into the paint layers and clears paint
            // where it hits.
            if (Physics.Raycast(this.transform.position, -transform.forward, out _hit, CleanRange, (int)PaintManager.Me.PaintLayers))
            {
                PaintManager.Me.Paint(_hit, ClearBrush, this.transform.position, -transform.forward);
            }
    }

    void BreakDistance()
    {
        DistanceBetweenPlayer = Vector3.Distance(Camera.main.transform.position, this.transform.position);
        if (DistanceBetweenPlayer > 3.5f)
        {
            ActionsManager.Me.Throw(Player.Me.ActiveMovable, false);
        }
    }

}
