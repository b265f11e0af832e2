/*
 * The mop's handle end that the player picks up. While the mop is not in use, it pushes itself to
 * stay between 1.6 and 1.65 units from the mop head. On throw, it returns the stick to following
 * it and clears Mop.IsActive.
 */
using UnityEngine;

public class MopGrabberHand : DummyMovable
{
    public MopStick mopStick;
    public Mop mop;
    public Rigidbody rb;
    public Vector2 GrabberDistance = new Vector2(1.6f, 1.65f);
    public float maxDistanceGrabber = 2.4f;
    public bool pushing;

    // Use this for initialization
    void Awake()
    {
        rb.isKinematic = true;
    }

    private void FixedUpdate()
    {

        PositionCorrections();
    }

    void PositionCorrections()
    {
        pushing = false;

        if (!Mop.IsActive)
        {
            float distance = Vector3.Distance(transform.position, mop.gameObject.transform.position);
            // The force is proportional to the offset; at 1.5 units it pushes away with a
            // magnitude of 675.
            if (distance < GrabberDistance.x)
            {
                rb.AddForce((transform.position - mop.gameObject.transform.position) * 450);
                pushing = true;
            }
            else if (distance > GrabberDistance.y)
            {
                rb.AddForce((-transform.position + mop.gameObject.transform.position) * 450);
                pushing = true;
            }
        }

    }

    public override void OnThrow()
    {
        base.OnThrow();
        this.gameObject.layer = LayerMask.NameToLayer("Default");
        mopStick.FollowingGrabber = true;
        Mop.IsActive = false;
    }

}
