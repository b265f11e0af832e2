/*
 * Moves a checkout tablet with DOTween between its resting spot on the stand and the player's
 * hand. The tablet GUI is locked while it is held, and the stand's UI lock comes back when it is
 * put away. Each move keeps CheckoutStand's action lock set until SwitchTime seconds have passed.
 * The last started instance is kept in a static field, so Idle can report whether the tablet is
 * resting.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CheckoutStandTablet : MonoBehaviour
{
    public enum TabletPosition
    {
        Stand, Player, OnPhoto
    }

    //Locals
    private TabletPosition actualPosition;

    //Internals
    static CheckoutStandTablet me;

    //Externals
    public TabletGUI GUI;
    public GameObject UIlock;
    public Vector3 StandPosition;
    public Vector3 StandRotation;
    public Transform TabletHandPoint;
    public Transform CameraZoomPoint;
    public bool NextClosingIsBlocked;

    public float SwitchTime = .7f;

    public TabletPosition ActualPosition { get { return actualPosition; } }

    /// <summary>
    /// True when no tablet has started yet or the tablet rests on the stand.
    /// </summary>
    public static bool Idle { get { return me == null || me.ActualPosition == TabletPosition.Stand; } }

    private void Start()
    {
        actualPosition = TabletPosition.Stand;
        // Captures the scene placement as the stand pose, so later returns go back to where the
        // tablet began.
        StandPosition = transform.position;
        StandRotation = transform.rotation.eulerAngles;
        UIlock.SetActive(true);
        me = this;
    }

    public void Use()
    {
        if (ActualPosition == TabletPosition.Stand)
            GoTo(TabletPosition.Player);
        else
        {
            CheckoutStand.Me.Door.Close();
            GoTo(TabletPosition.Stand);
        }
    }

    public void GoTo(TabletPosition target)
    {
        CheckoutStand.Me.LockedAction = true;

        if (target == TabletPosition.Stand && CheckoutStand.Me.PhotoMode.Active)
        {
            CheckoutStand.Me.PhotoMode.Deactivate(0, 1, () =>
            {
                GoTo(target);
            });
        }


        Vector3 newPos = Vector3.zero;
        Vector3 newRot = Vector3.zero;

        if (target == TabletPosition.Stand)
        {
            newPos = StandPosition;
            newRot = StandRotation;

            GUI.Back();
            GUI.Unlock();
            UIlock.SetActive(true);
        }
        else if (target == TabletPosition.Player)
        {
            newPos = TabletHandPoint.position;
            newRot = TabletHandPoint.rotation.eulerAngles;
            GUI.LockOn();
            UIlock.SetActive(false);
        }
        else
            Debug.LogError("target is not define");

        // Both tweens use a fixed 0.7 s while the unlock waits SwitchTime; with the default
        // SwitchTime of .7 they finish together.
        transform.gameObject.transform.DOMove(newPos, .7f);
        transform.gameObject.transform.DORotate(newRot, .7f);
        actualPosition = target;

        StartCoroutine(BackToStartValues());
    }

    IEnumerator BackToStartValues()
    {
        yield return new WaitForSeconds(SwitchTime);
        CheckoutStand.Me.LockedAction = false;
    }


    public void Exit()
    {
        GoTo(TabletPosition.Stand);
    }

}
