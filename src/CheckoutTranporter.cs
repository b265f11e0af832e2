/*
 * Carries an order's final container along a configured list of waypoints, then hands the order to
 * CheckoutStand. Transports run one at a time under the inTransport flag, so a second order waits
 * until the first is done. Before moving, the container, its movables and any bone rigidbodies are
 * made kinematic and parented to the container, so the tweens carry them as one. Each step tweens
 * the container to its point and may open or close the stand's door.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class TransportPath
{
    [SerializeField]
    public List<TransportStep> steps = new List<TransportStep>();
};

/// <summary>
/// One leg of a path: the container tweens to point over time seconds, and ShouldOpen wins over
/// ShouldClose when both are set.
/// </summary>
[System.Serializable]
public class TransportStep
{
    [SerializeField]
    public Transform point;
    [SerializeField]
    public bool ShouldOpen = false, ShouldClose = false;
    [SerializeField]
    public float time = 1;
};

public class CheckoutTranporter : MonoBehaviour
{
    [SerializeField]
    public List<TransportPath> paths;

    bool inTransport = false;
    int preperedToTransportCounter = 0;
    public void StartTransport(Recipe r, TransportPath path)
    {
        r.duringCheckout = true;
        CheckoutStand.Me.Door.LockOnTime(1);
        CheckoutStand.Me.DuringCheckout = true;
        // Without a final container nothing is flagged here, and Transport hands the order over at once.
        if (r.finalContainer != null)
        {
            r.finalContainer.PhysicsController.CanBreak = false;
            r.finalContainer.containerInCheckout = true;
        }
        StartCoroutine(Transport(r, path));
    }

    IEnumerator Transport(Recipe r, TransportPath path)
    {
        // Waits one physics step at a time while another transport runs; the flag is set right
        // after with no yield between, so two waiting coroutines cannot both pass.
        while (inTransport)
            yield return new WaitForFixedUpdate();

        inTransport = true;

        Container plate = r.finalContainer;
        if (plate == null)
        {
            inTransport = false;
            CheckoutStand.Me.ExitCheckoutOnEndOrder();
            CheckoutStand.Me.BringOutOrder(r);
            yield break;
        }
        // The plate body, its parts and its movables are all made kinematic, so the DOMove tweens
        // and not physics place them during the path.
        PrepareToTransport(plate.gameObject.GetComponent<Rigidbody>());
        plate.SetAllAsKinematic();
        CheckoutStand.Me.ExitCheckoutOnEndOrder();
        SetAllPartsAsKinematic(plate);

        foreach (TransportStep ts in path.steps)
        {
            plate.transform.DOMove(ts.point.position, ts.time);
            if (ts.ShouldOpen)
                CheckoutStand.Me.Door.Open();
            else if (ts.ShouldClose)
                CheckoutStand.Me.Door.Close();
            // Each step waits its full time, so the step tweens run one after another; a path with
            // step times 1 and 2 takes 3 seconds.
            yield return new WaitForSeconds(ts.time);
        }

        inTransport = false;
        CheckoutStand.Me.BringOutOrder(r);
    }

    void PrepareToTransport(Rigidbody rb)
    {
        rb.isKinematic = true;
        preperedToTransportCounter++;
        ChangeChildrenLayerRecursively(rb.gameObject);
    }

    public void SetAllPartsAsKinematic(Container c)
    {
        foreach (var movbable in c.movables)
        {
            if (movbable.PhysicsController.MoveRigidbody != null)
            {
                PrepareToTransport(movbable.PhysicsController.MoveRigidbody);
            }
            JointCorrections jc = movbable.gameObject.GetComponent<JointCorrections>();
            if (jc != null)
            {
                foreach (Rigidbody part in jc.BonesRigidbodies)
                {
                    PrepareToTransport(part);
                    // Bones are reparented to the container along with their movable, so moving
                    // the container carries them too.
                    part.gameObject.transform.SetParent(c.transform);
                }
            }
            movbable.gameObject.transform.SetParent(c.transform);
        }
    }

    /// <summary>
    /// Hands the movables and bones back to physics; destroyed movables are skipped and the
    /// parenting done for transport is left as it is.
    /// </summary>
    public void SetAllPartsAsNonKinematic(Container c)
    {
        foreach (var movbable in c.movables)
        {
            if (movbable != null)
            {
                if (movbable.PhysicsController.MoveRigidbody != null)
                {
                    movbable.PhysicsController.MoveRigidbody.isKinematic = false;
                }
                JointCorrections jc = movbable.gameObject.GetComponent<JointCorrections>();
                if (jc != null)
                {
                    foreach (Rigidbody part in jc.BonesRigidbodies)
                    {
                        part.isKinematic = false;
                    }
                }
            }
        }
    }

    void ChangeChildrenLayerRecursively(GameObject gb)
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in gb.transform)
        {
            children.Add(child.gameObject);
        }
        if (children.Count > 0)
        {
            foreach (GameObject child in children)
            {
                ChangeChildrenLayerRecursively(child);
            }
        }
    }
}
