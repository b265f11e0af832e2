/*
 * Steps a switch through positions 0 to modeCount, where 0 means off: each left click raises Mode
 * by one and wraps past modeCount back to 0. Setting Mode saves the old position, recomputes Value
 * in SetValue, then SetMode compares old and new to raise the on, off, value or mode events and
 * turn rotateOnMode. LockState, or DependOnPower without power, silences those events and the
 * rotation but not the change of mode or Value.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using LanleTix;

public class Switch : Tool, IDisableOnDestruction, IPossibleDependOnPower {

    [Header( "Switch" )]
    public bool LockState;
    public Transform PointToMovePlayer;
    public float DistanceToMove;
    public bool CanMoveWhenTooClose;

    public SwitchType type;

    public event Action OnSwitchOn;
    public event Action OnSwitchOff;

    public event Action<float> OnSwitchValue;

    public event Action<int> OnSwitchMode;

    public SwitchUsage usage;

    public float minValue;

    public float maxValue;

    public int startMode;

    public int modeCount;

    public int mode;

    /// <summary>
    /// Position before the last Mode assignment; it is updated even when SetMode returns early, so
    /// a suppressed change is not raised later.
    /// </summary>
    int prevoiusMode;

    public Transform rotateOnMode;

    public Vector3 rotateAxis;

    public float[] rotateCustomAngles;

    public bool smoothRotate;

    public float smoothRotateTime;

    public float smoothRotateStartAngle;

    public bool smoothTurnOff;

    public float smoothCoolingTime = 5;

    public bool setModeToZeroOnNextDay;

    public bool setModeAtStart = true;

    public string clickSound;

    public bool OwnerDisabled
    {
        get { return Owner is WorkStand work && work.Disabled; }
    }

    public int Mode
    {
        get
        {
            return mode;
        }

        set
        {
            prevoiusMode = mode;
            mode = value;
            // Wraps only on overflow: with modeCount 3 the positions 0 to 3 are valid and 4
            // becomes 0; negative values are kept as given.
            if( mode > modeCount )
            {
                mode = 0;
            }

            SetValue();
            SetMode();
        }
    }

    float vel;

    Coroutine coolingCorutine;

    float value;

    public float Value
    {
        get
        {
            return value;
        }
    }

    public void Start()
    {
        // Going through the property raises events and rotates for startMode; the else branch
        // stores only the field and leaves Value and the rotation untouched.
        if( setModeAtStart )
        {
            Mode = startMode;
        }
        else
        {
            mode = startMode;
        }
    }

    public override void OnLeftClick()
    {
        // OnClick is raised before the increment, so its listeners still see the old Mode.
        OnClick?.Invoke();
        Mode++;
        if (!string.IsNullOrEmpty(clickSound))
            MasterAudio.PlaySound3DAtTransformAndForget(clickSound, transform);
    }

    public event Action OnClick;

    public bool DependOnPower { get { return dependOnPower; } set { dependOnPower = value;} }

    [SerializeField]
    bool dependOnPower = false;

    public void LockAndSwitchOff()
    {
        // The order matters: SetMode returns early while LockState is true, so locking first would
        // skip the off events.
        SwitchOff();
        LockState = true;
    }

    public void SwitchOff()
    {
        // This only acts while the switch is on, in any on mode.
        // When the switch is already off the call does nothing.
        if( mode != 0 )
        {
            // Mode is reset only when OnSwitchOff has at least one subscriber.
            if( OnSwitchOff != null )
            {
                Mode = 0;
            }
        }
    }

    public void Unlock()
    {
        LockState = false;
    }

    void SetMode()
    {
        if (LockState)
        {
            return;
        }

        if (Singleton<PowerManager>.Me && DependOnPower && !Singleton<PowerManager>.Me.Power)
        {
            return;
        }

        if (mode != 0 && prevoiusMode == 0)
        {
            if( OnSwitchOn != null )
            {
                OnSwitchOn?.Invoke();
            }

            // Turning on stops a running smooth cooling, so Value keeps the level SetValue has
            // just computed.
            if (coolingCorutine != null)
            {
                StopCoroutine(coolingCorutine);
                coolingCorutine = null;
            }
        }

        if( mode == 0 && prevoiusMode != 0 )
        {
            if( OnSwitchOff != null )
            {
                OnSwitchOff?.Invoke();
            }
        }

        if( mode != prevoiusMode)
        {
            switch( type )
            {
                case SwitchType.VALUE:
                {
                    OnSwitchValue?.Invoke( Value );
                }
                break;

                case SwitchType.MODE:
                {
                    OnSwitchMode?.Invoke(mode);
                }
                break;
            }

            Rotate();
        }
    }

    private IEnumerator SmoothCoolingCorutine()
    {
        while( value >0 )
        {
            // Drops by 1/smoothCoolingTime per second, so from Value 0.5 with smoothCoolingTime 5
            // it reaches 0 after about 2.5 seconds; the clamp below keeps it from going negative.
            value -= Time.fixedDeltaTime * (1 / smoothCoolingTime);
            if (value < 0)
            {
                value = 0;
            }

            yield return new WaitForFixedUpdate();
        }
    }

    void SetValue()
    {
        // Only a smooth turn-off keeps the old Value and lets the coroutine lower it; in every
        // other case Value jumps to its linear place between minValue and maxValue.
        if (mode == 0 && prevoiusMode != 0 && smoothTurnOff)
        {
            coolingCorutine = StartCoroutine(SmoothCoolingCorutine());
        }
        else
        {
                // Example: minValue 0, maxValue 10, modeCount 4 and mode 1 give 10 * 1/4 = 2.5;
                // mode 0 gives minValue.
                value = Mathf.Lerp(minValue, maxValue, (float)mode / (float)modeCount);
        }
    }

    void Rotate()
    {
        if( rotateOnMode != null )
        {
            float a = 0;

            // A custom angle is used when the array has an entry for this mode; otherwise the
            // circle is split evenly, so modeCount 3 gives four positions 90 degrees apart and
            // mode 2 turns to 180.
            if ( rotateCustomAngles != null && rotateCustomAngles.Length > mode )
            {
                a = rotateCustomAngles[mode];
            }
            else
            {
                a = 360f / ( modeCount + 1 ) * mode;
            }

            Vector3 angle = new Vector3( a, a, a );
            angle.Scale( rotateAxis );

            if( smoothRotate )
            {
                StartCoroutine( SmoothRotate( a ) );
            }
            else
            {
                rotateOnMode.localRotation = Quaternion.Euler( angle );
            }
        }
    }

    IEnumerator SmoothRotate( float a )
    {
        float t = Time.time;
        while( Time.time - t < smoothRotateTime )
        {
            // smoothRotateStartAngle holds the eased angle between calls, so the next rotation
            // starts from wherever this one got to.
            smoothRotateStartAngle = Mathf.SmoothDampAngle( smoothRotateStartAngle, a, ref vel, smoothRotateTime );
            Vector3 rot = new Vector3( smoothRotateStartAngle, smoothRotateStartAngle, smoothRotateStartAngle );
            rot.Scale( rotateAxis );
            rotateOnMode.localRotation = Quaternion.Euler( rot );
            Singleton<KitchenInput>.Me.ForceFeedbackVibration(0,0.4f);
            yield return null;
        }
        Singleton<KitchenInput>.Me.ForceFeedbackVibration(0);
        Vector3 rot2 = new Vector3( a, a, a );
        rot2.Scale( rotateAxis );
        rotateOnMode.localRotation = Quaternion.Euler( rot2 );
    }

    public virtual SwitchSave SaveYourself()
    {
        return new SwitchSave().Set( this );
    }

    public void MovePlayerWhenIsTooClose(Transform pointToMove, float distance)
{
    if (!CanMoveWhenTooClose)
    {
        return;
    }
    // This is the full 3D distance; within the given distance the player is tweened to pointToMove
    // over 0.4 seconds.
    float distanceBetweenPlayerAndStand = Mathf.Abs(Vector3.Distance(transform.position, Player.Me.gameObject.transform.position));
    if (distanceBetweenPlayerAndStand <= distance)
    {
        Player.Me.gameObject.transform.DOMove(pointToMove.position, 0.4f, false);
    }
}

public void MovePlayerWhenIsTooCloseIgnoringYAxis(Transform pointToMove, float distance)
{
    if (!CanMoveWhenTooClose)
    {
        return;
    }

    //Pivot point position
    Vector3 switchPosition = new Vector3(transform.position.x, 0, transform.position.z);
    // Both positions are flattened to y 0 so height differences don't count, and the target below
    // keeps the player's own height.
    Vector3 playerPosition = new Vector3(Player.Me.gameObject.transform.position.x, 0, Player.Me.gameObject.transform.position.z);

    float distanceBetweenPlayerAndSwitch = Mathf.Abs(Vector3.Distance(switchPosition, playerPosition));
    if (distanceBetweenPlayerAndSwitch <= distance)
    {
        Vector3 newLocation = new Vector3(pointToMove.position.x, Player.Me.gameObject.transform.position.y, pointToMove.position.z);
        Player.Me.gameObject.transform.DOMove(newLocation, 0.4f, false);
    }
}
}
