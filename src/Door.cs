/*
 * Door is a clickable switch that swings open or shut in one of three ways: a rigidbody rotation
 * tween, a physics push that leaves the rigidbody simulated, or a plain local-rotation tween when
 * no rigidbody is set. Clicks and EmergencyOpen go through Do, which records the new state in
 * doorOpened and then runs Open or Close. Open waits in a coroutine before moving, and sets
 * doorOpenedCorutine a further 0.1 s later; Close clears that flag at once. Clicks can be blocked
 * while any linked drawer is open. Every live door is listed in a static registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Door : Switch
{
    [Header("Door")]
    [SerializeField]
    List<Drawer> _drawers;
    [SerializeField]
    bool _checkDrawers;
    public Vector3 tweenFrom, tweenTo;
    public Transform DoorHandler;
    public Transform PlaceAfterOpen;
    public string openSound;
    public string closeSound;
    public float openSoundDelayTime = 0f;
    public float closeSoundDelayTime = 0f;
    public bool doorOpened;
    public bool doorOpenedCorutine;
    
    /// <summary>
    /// Filled in Awake and emptied in OnDestroy; `new` hides a same-named static member of the base
    /// class.
    /// </summary>
    public new static List<Door> allDoors = new List<Door>();

    public Rigidbody doorRigidbody;
    Quaternion startingRotation;
    public bool kinematicAfterOpen;
    /// <summary>
    /// Chooses how Open moves a door that has a rigidbody: true tweens it, false pushes it with
    /// localOpenForce and leaves it under physics.
    /// </summary>
    public bool kinematicOpen;
    public bool kinematicAfterClose = true;

    public Vector3 localOpenForce;
    public Vector3 localOpenForcePosition;
    public float CloseTime = 0.5f;

    DG.Tweening.Tweener currentTween;

    public event Action OnDoorOpen;
    public event Action OnDoorClose;
    public override void Awake()
    {
        base.Awake();
        startingRotation = transform.rotation;
        allDoors.Add(this);

        // Held kinematic from the start so the door stays shut until it is opened.
        if (doorRigidbody != null)
        {
            doorRigidbody.isKinematic = true;
        }
    }
    void OnDestroy()
    {
        if (allDoors.Contains(this))
        {
            allDoors.Remove(this);
        }
    }
    public void Auto(bool open)
    {
        // Only acts once a force-based open has left the rigidbody simulated, and only when the
        // requested state differs from doorOpened.
        if (doorRigidbody != null && !doorRigidbody.isKinematic)
        {
            if (open && !doorOpened || !open && doorOpened)
            {
                Do(open);
                ++Mode;
            }
        }
    }
    public override void OnLeftClick()
    {
        if (RepairMode.Me.IsActive)
            return;

        base.OnLeftClick();

        ShowOutline(false);

        // Toggles when drawer checking is off, or when none of the linked drawers is open.
        if ((_checkDrawers && !IsAnyDrawerOpen()) || !_checkDrawers)
            Do(!doorOpened);
    }

    bool IsAnyDrawerOpen() => _drawers.Any(x => x.IsDrawerOpen);

    public void EmergencyOpen()
    {
        ++Mode;
        Do(true);
    }
    protected virtual void Do(bool open)
    {
        if(currentTween != null)
        {
            currentTween.Kill();
            currentTween = null;
        }

        doorOpened = open;
        if (open)
        {
            Open();
        }
        else
        {
            Close();
        }
    }

    System.Collections.IEnumerator DoorOpeningCorutine()
    {
        yield return new WaitForSeconds(0.1f);
        doorOpenedCorutine = true;
    }
    protected virtual void Open(Action onComplete = null)
    {
        // The wait in Opening is distance + 0.15, so passing -0.15 gives 0 s.
        StartCoroutine(Opening(-0.15f, onComplete));
    }

    System.Collections.IEnumerator Opening(float distance, Action callback = null)
    {
        yield return new WaitForSeconds(distance + 0.15f);
        StartCoroutine(DoorOpeningCorutine());
        if (!string.IsNullOrEmpty(openSound))
            MasterAudio.PlaySound3DAtTransformAndForget(openSound, transform, 1.0f, null,openSoundDelayTime);
        MovePlayerWhenIsTooClose(PointToMovePlayer, DistanceToMove);
        if (doorRigidbody != null)
        {
            if (kinematicOpen)
            {
                doorRigidbody.isKinematic = true;
                // The target is the parent's rotation combined with tweenTo, applied in world
                // space over 0.5 s; on completion the body takes kinematicAfterOpen and its
                // velocity is zeroed before the callback runs.
                doorRigidbody.DORotate((doorRigidbody.transform.parent.rotation * Quaternion.Euler(tweenTo)).eulerAngles, 0.5f).OnComplete(()=> { doorRigidbody.isKinematic = kinematicAfterOpen; doorRigidbody.velocity = Vector3.zero; callback?.Invoke(); });
                
            }
            else
            {
                doorRigidbody.isKinematic = false;
                // Converts both the force and its point of application from door-local to world
                // space using the door's rotation.
                doorRigidbody.AddForceAtPosition(transform.rotation * localOpenForce, transform.position + transform.rotation * localOpenForcePosition);
            }
        }
        else
            transform.DOLocalRotate(tweenTo, 0.2f);
        // Fires when the motion starts, not when it ends.
        OnDoorOpen?.Invoke();
        KitchenInput.Me.ForceFeedbackImpulse(0, 0.3f);
    }


    protected virtual void Close(Action onRotateEnd = null)
    {
        doorOpenedCorutine = false;
        if (!string.IsNullOrEmpty(closeSound))
            MasterAudio.PlaySound3DAtTransformAndForget(closeSound, transform, 1.0f, null, closeSoundDelayTime);

        if (doorRigidbody != null)
        {
            doorRigidbody.isKinematic = true;
            // Mirrors the kinematic open path, but targets tweenFrom and lasts CloseTime; on
            // completion the body takes kinematicAfterClose.
            doorRigidbody.DORotate((doorRigidbody.transform.parent.rotation * Quaternion.Euler(tweenFrom)).eulerAngles, CloseTime).OnComplete(()=> { doorRigidbody.isKinematic = kinematicAfterClose; doorRigidbody.velocity = Vector3.zero;
                onRotateEnd?.Invoke();
            });
        }
        else
        {
            transform.DOLocalRotate(tweenFrom, 0.2f);
        }
        OnDoorClose?.Invoke();
        KitchenInput.Me.ForceFeedbackImpulse(0, 0.3f);
    }
    public override SwitchSave SaveYourself() => new DoorSave().Set(this);
}
