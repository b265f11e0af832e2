/*
 * Slides two door leaves along local X with DOTween and plays a 3D sound when opening or closing.
 * Opening moves Right first and starts Left after TimeToOpenNextDoor; closing moves both at once.
 * LockOnTime sets a countdown, reduced each Update, during which Open and Close do nothing.
 */
using System;

using System.Collections;

using DarkTonic.MasterAudio;

using DG.Tweening;

using UnityEngine;

public class CheckoutDumpwaiterDoor : MonoBehaviour {
    public GameObject Right;
    public GameObject Left;
    public float ClosedPositionRight;
    public float OpenPosition = 1.2f;
    public float TimeToOpenNextDoor = .65f;
    public float TimeToCloseNextDoor = .65f;
    public float ClosedPositionLeft = .5f;
    public Action OnOpenEnd;
    public Action OnCloseEnd;
    private bool IsMoving;
    private float TimeToUnlock;

    /// <summary>
    /// Time is in seconds of scaled game time, because Update subtracts Time.deltaTime.
    /// </summary>
    public void LockOnTime(float time) {
        TimeToUnlock = time;
    }

    void Update() {
        if (TimeToUnlock > 0) TimeToUnlock -= Time.deltaTime;
    }

    [ContextMenu("Open")]
    public void Open() {
        if (TimeToUnlock > 0) return;
        MasterAudio.PlaySound3DAtTransformAndForget("ElevatorWorkDoor", this.transform);
        StopAllCoroutines();
        StartCoroutine(Opening());
    }

    IEnumerator Opening() {
        IsMoving = true;
        Right.transform.DOLocalMoveX(OpenPosition, 1).SetEase(Ease.Linear);
        yield return new WaitForSeconds(TimeToOpenNextDoor);
        // With the defaults, OnOpenEnd fires 0.65 + 0.5 = 1.15 s after Open, when Left finishes.
        Left.transform.DOLocalMoveX(OpenPosition, .5f).SetEase(Ease.Linear).OnComplete(() => {
            if (OnOpenEnd != null) {
                OnOpenEnd();
            }
        });
        IsMoving = false;
    }

    [ContextMenu("Close")]
    public void Close() {
        if (TimeToUnlock > 0) return;
        // Stops a pending Opening, so Left is not sent open after the close has started.
        StopAllCoroutines();
        IsMoving = true;
        MasterAudio.PlaySound3DAtTransformAndForget("ElevatorWorkDoor", this.transform);
        Left.transform.DOLocalMoveX(ClosedPositionLeft, .5f).SetEase(Ease.Linear);
        // OnCloseEnd is tied to Right's one-second tween, which outlasts Left's half-second one.
        Right.transform.DOLocalMoveX(ClosedPositionRight, 1).SetEase(Ease.Linear).OnComplete(() => {
            if (OnCloseEnd != null) OnCloseEnd();
            IsMoving = false;
        });
    }

    public enum State {
        Closed,
        Open
    }
}
