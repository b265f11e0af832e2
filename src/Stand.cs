using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A place the camera can lock onto: the player (its head), a work stand, a screen, a clock. The
/// locked stand is the one the player works at; locking moves the main camera to the stand's
/// camera point and then keeps it there.
/// </summary>
public class Stand : Clickable
{
    /// <summary>
    /// The stand the camera is locked onto (or travelling to).
    /// </summary>
    public static Stand LockedStand;

    // Counts lock requests, so a lock that was overtaken by a newer one stops quietly.
    private static int lockVersion;

    // The depth of field lerp running, stopped when a new one starts.
    private static Coroutine dofRoutine;
    private static Stand dofOwner;

    [Header("Stand")]
    public Transform cameraPoint;

    /// <summary>
    /// True while the camera travels to this stand.
    /// </summary>
    [HideInInspector]
    public bool locking;

    public Transform CameraPoint
    {
        get { return cameraPoint; }
    }

    public virtual void Start()
    {
    }

    /// <summary>
    /// Called once the camera has arrived: true on the stand that got locked, false on the one
    /// that was left.
    /// </summary>
    public virtual void ChangeActiveLate(bool active)
    {
    }

    /// <summary>
    /// Locks the camera onto this stand's camera point.
    /// </summary>
    public virtual void Lock(OnMoveEndCallback onLockEnd = null, float time = 0.3f)
    {
        Lock(time, onLockEnd);
    }

    public void Lock(float time, OnMoveEndCallback onLockEnd = null)
    {
        Lock(CameraPoint, onLockEnd == null ? (Action)null : () => onLockEnd(), time);
    }

    /// <summary>
    /// Locks the camera onto the given point (the stand's own camera point when null): the camera
    /// travels there in time seconds of real time, then onLockEnd runs.
    /// </summary>
    public void Lock(Transform point, Action onLockEnd, float time)
    {
        Stand previous = LockedStand;
        if (previous != null && previous != this)
        {
            previous.locking = false;
        }

        LockedStand = this;
        locking = true;
        int version = ++lockVersion;

        if (point == null)
        {
            point = CameraPoint;
        }

        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(LockRoutine(previous, point, onLockEnd, time, version));
        }
        else
        {
            // An inactive stand cannot run the travel; the camera jumps.
            IEnumerator routine = LockRoutine(previous, point, onLockEnd, 0f, version);
            while (routine.MoveNext())
            {
            }
        }
    }

    private IEnumerator LockRoutine(Stand previous, Transform point, Action onLockEnd, float time, int version)
    {
        Transform cam = Camera.main != null ? Camera.main.transform : null;
        if (cam != null && point != null)
        {
            cam.SetParent(null, true);
            Vector3 startPosition = cam.position;
            Quaternion startRotation = cam.rotation;

            float t = 0f;
            while (t < 1f)
            {
                // Real time, so a lock also finishes while the game time is paused.
                t = time > 0f ? Mathf.Clamp01(t + Time.unscaledDeltaTime / time) : 1f;
                if (point == null || version != lockVersion)
                {
                    break;
                }

                float eased = Mathf.SmoothStep(0f, 1f, t);
                cam.position = Vector3.Lerp(startPosition, point.position, eased);
                cam.rotation = Quaternion.Slerp(startRotation, point.rotation, eased);
                if (t < 1f)
                {
                    yield return null;
                }
            }
        }

        // A newer lock took over the camera; this one ends without effects.
        if (version != lockVersion)
        {
            if (LockedStand != this)
            {
                locking = false;
            }
            yield break;
        }

        if (cam != null && point != null)
        {
            AttachCamera(cam, point);
        }

        locking = false;

        if (previous != null && previous != this)
        {
            previous.ChangeActiveLate(false);
        }
        ChangeActiveLate(true);

        if (onLockEnd != null)
        {
            onLockEnd();
        }

        if (cam != null && point != null && cam.parent != point && gameObject.activeInHierarchy)
        {
            StartCoroutine(FollowPoint(cam, point, version));
        }
    }

    /// <summary>
    /// Keeps the camera on the point while it moves (checkout zoom) until another lock or the
    /// point goes away.
    /// </summary>
    private IEnumerator FollowPoint(Transform cam, Transform point, int version)
    {
        while (version == lockVersion && point != null && cam != null && cam.parent != point)
        {
            cam.position = point.position;
            cam.rotation = point.rotation;
            yield return null;
        }
    }

    /// <summary>
    /// Puts the arrived camera on the point; the player parents it to its head instead.
    /// </summary>
    protected virtual void AttachCamera(Transform cam, Transform point)
    {
        cam.position = point.position;
        cam.rotation = point.rotation;
    }

    /// <summary>
    /// Eases the depth of field of the main camera to focus on target with the given focal
    /// length over time seconds; a focal length of 0 switches it off.
    /// </summary>
    public void LerpDof(Transform target, float focalLength, float time)
    {
        if (FpsCamera.Me == null || FpsCamera.Me.PostProcessSettings == null || FpsCamera.Me.PostProcessSettings.profile == null)
        {
            return;
        }

        if (dofRoutine != null && dofOwner != null)
        {
            dofOwner.StopCoroutine(dofRoutine);
        }
        dofRoutine = null;
        dofOwner = null;

        if (gameObject.activeInHierarchy)
        {
            dofOwner = this;
            dofRoutine = StartCoroutine(LerpDofRoutine(target, focalLength, time));
        }
        else
        {
            IEnumerator routine = LerpDofRoutine(target, focalLength, 0f);
            while (routine.MoveNext())
            {
            }
        }
    }

    private IEnumerator LerpDofRoutine(Transform target, float focalLength, float time)
    {
        var dof = FpsCamera.Me.PostProcessSettings.profile.depthOfField;
        float startLength = dof.enabled ? dof.settings.focalLength : 0f;
        if (focalLength > 0f)
        {
            dof.enabled = true;
        }

        float t = 0f;
        while (true)
        {
            t = time > 0f ? Mathf.Clamp01(t + Time.unscaledDeltaTime / time) : 1f;

            var settings = dof.settings;
            settings.focalLength = Mathf.Lerp(startLength, focalLength, t);
            if (target != null && Camera.main != null)
            {
                settings.focusDistance = Vector3.Distance(Camera.main.transform.position, target.position);
            }
            dof.settings = settings;

            if (t >= 1f)
            {
                break;
            }
            yield return null;
        }

        if (focalLength <= 0f)
        {
            dof.enabled = false;
        }
        dofRoutine = null;
        dofOwner = null;
    }
}
