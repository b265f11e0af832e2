/*
 * Animates a clickable page between its resting spot and the player's hand. A left click asks
 * Player.Me to pick the page up. MoveIntoHand lerps it onto the hand and then parents it there.
 * MoveToBackup lerps it back to a saved position, rotation and parent. CreateBackup must run
 * before MoveToBackup so there is a pose to return to. The virtual pick and drop hooks let
 * subclasses react: OnPickEnd fires when the move to the hand finishes, and OnDropEnd fires when
 * the return finishes.
 */
using System.Collections;
using UnityEngine;

public class Page : Clickable
{
    /// <summary>
    /// The pose and parent the page returns to; CreateBackup fills them from the current transform.
    /// </summary>
    [Header("Page")]
    public Vector3 backupPosition;
    public Quaternion backupRotation;
    public Transform backupParent;
    /// <summary>
    /// Set only by OnPickStart and never cleared here, so RestoreToBackupImmediate does nothing
    /// until a pick has started.
    /// </summary>
    private bool hasBackup = false;
    protected float pickUpTime = 0.2f;
    protected float dropTime = 0.2f;
    public override void OnLeftClick()
    {
        base.OnLeftClick();
        CallPagePickFromPlayer();
    }

    protected virtual void CallPagePickFromPlayer()
    {
        Player.Me.PickPage(this);
    }

    public virtual void OnPickStart()
    {
        hasBackup = true;
    }

    public virtual void OnPickEnd()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void OnDropStart()
    {
    }

    public virtual void OnDropEnd()
    {
    }

    public void MoveIntoHand(Transform hand)
    {
        StartCoroutine(MoveObjectToHand(transform, hand, pickUpTime));
    }

    public void MoveToBackup(System.Action DropEndAction = null)
    {
        StartCoroutine(MoveObjectToPoint(transform, backupParent ,backupPosition, backupRotation, dropTime, DropEndAction));
    }

    void LerpTransform(Transform transform, Vector3 startPosition, Quaternion startRotation, Vector3 endPosition, Quaternion endRotation, float t)
    {
        transform.position = Vector3.Lerp(startPosition, endPosition, t);
        transform.rotation = Quaternion.Lerp(startRotation, endRotation, t);
    }

    /// <summary>
    /// The hand's pose is read on every frame, so the page tracks a hand that moves during the
    /// transition. t comes from the time elapsed before this frame's increment, so the first frame
    /// sits at the start pose. For example, with time 0.2 and 0.1 s elapsed, t is 0.5 and the page
    /// is halfway.
    /// </summary>
    protected IEnumerator MoveObjectToHand(Transform transform, Transform hand, float time)
    {
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;

        float timePassed = 0;
        float t = 0;
        // The collider is off for the whole flight and is turned back on only after t reaches 1.
        GetComponent<Collider>().enabled = false;
        while (t < 1f)
        {
            t = Mathf.Clamp01(timePassed / time);
            LerpTransform(transform, startPos, startRot, hand.position, hand.rotation, t);
            timePassed += Time.deltaTime;
            yield return null;
        }
        GetComponent<Collider>().enabled = true;
        if (transform == this.transform)
        {
            OnPickEnd();
        }
        // The page is parented to the hand only after the lerp; parenting earlier would make the
        // world-space lerp fight the hand's motion.
        transform.SetParent(hand);
    }

    public void CreateBackup()
    {
        backupPosition = transform.position;
        backupRotation = transform.rotation;
        backupParent = transform.parent;
    }

    public void RestoreToBackupImmediate()
    {
        if (hasBackup == true)
        {
            transform.position = backupPosition;
            transform.rotation = backupRotation;
            transform.SetParent(backupParent);
        }
    }

    /// <summary>
    /// These parameters shadow the backup fields of the same names; the values passed in are the
    /// ones used.
    /// </summary>
    protected IEnumerator MoveObjectToPoint(Transform transform, Transform backupParent, Vector3 backupPosition, Quaternion backupRotation, float time, System.Action DropEndAction = null)
    {
        Vector3 startPos = transform.position;
        Quaternion startRot = transform.rotation;
        // The page is unparented first so that the world-space lerp is not moved by its old
        // parent.
        transform.SetParent(null);
        float timePassed = 0;
        float t = 0;
        GetComponent<Collider>().enabled = false;
        while (t < 1f)
        {
            t = Mathf.Clamp01(timePassed / time);
            LerpTransform(transform, startPos, startRot, backupPosition, backupRotation, t);
            timePassed += Time.deltaTime;
            yield return null;
        }
        GetComponent<Collider>().enabled = true;
        if (transform == this.transform)
        {
            OnDropEnd();
        }
        transform.SetParent(backupParent);
        // The caller's callback runs last, after OnDropEnd and after the page is reparented to its
        // backup parent.
        if (DropEndAction != null)
        {
            DropEndAction();
        }
    }
}
