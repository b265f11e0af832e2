/*
 * Pours only when shaken: a sharp change in the direction of the rigidbody's velocity opens a
 * half-second window in which tipping may start a pour, with a faster shake sending larger
 * amounts. In context control mode no shake is detected and the multiplier goes back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;
using System.Linq.Expressions;

public class InfiniteSpiceProduct : InfiniteProduct
{
    [Header("InfiniteSpiceProduct")]
    public float quantityToVelocityMod = 1f;
    [SerializeField]
    private float velocityToCheck = 150f;
    bool dirChanged;
    Vector3 lastVel;


    public override bool AddingReady
    {
        get
        {
            return dirChanged && base.AddingReady;
        }
    }



    public override void Update()
    {
        base.Update();
        if (!ContextStrategyController.Me.IsContextControllMode)
        {
            var vel = PhysicsController.MoveRigidbody.velocity;
            if (!dirChanged)
            {
                // Moving up and then down gives 180 degrees, which meets the default 150.
                if (Vector3.Angle(vel, lastVel) >= velocityToCheck)
                {
                    // Uses the speed before the turn, at least 1: speed 3 with a mod of 1 gives a
                    // multiplier of 3.
                    quantityPerSphereMult = Mathf.Max(1f, lastVel.magnitude * quantityToVelocityMod);
                    dirChanged = true;
                    StartCoroutine(DirChangedOff());
                }
            }
            lastVel = vel;
        }
        else
        {
            if (quantityPerSphereMult != 1f)
            {
                quantityPerSphereMult = 1f;
            }
        }

        if (aimObject != null && Player.Me.ActiveMovable == (this))
        {
            UpdateAimBot();
        }

    }
    /// <summary>
    /// Closes the shake window after 0.5 seconds and stops any pour, so a new shake is needed
    /// before pouring can start again.
    /// </summary>
    IEnumerator DirChangedOff()
    {
        yield return new WaitForSeconds(0.5f);
        dirChanged = false;
        EndAdd();
    }



    /// <summary>
    /// Mass is the remaining quantity, so it drops as the spice is poured.
    /// </summary>
    public override float GetMass()
    {
        return stats.quantity;
    }


}
