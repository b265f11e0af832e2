/*
 * Runs a microwave that counts down and heats only while its door is closed and time remains.
 * Awake wires the time, stop, door and power controls to handlers that change the timer, stop the
 * blinking display or recolour the power labels. Update counts the timer down, finds the frames
 * where the active state flips, and calls TurnOn or TurnOff. Those two set isOn, tween the plate's
 * spin speed, fade the running loop and swap the base material, and FixedUpdate turns the plate by
 * that speed. The nested save class stores the remaining seconds and writes them back to the stand
 * after load.
 */
using System;
using UnityEngine.Assertions;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;
using LanleTix;
using DarkTonic.MasterAudio;

public class MicrowaveStand : WorkStand, IHeater
{
    #region 

    [Header("MicrowaveStand")]
    public Switch powerSwitch;
    public Switch timeSwitch;
    public Switch stopSwitch;

    public Door door;
    public Rigidbody plate;

    /// <summary>
    /// Added to the power switch mode in Heat; with the default 1, modes 0, 1 and 2 give heat 1, 2
    /// and 3.
    /// </summary>
    public float powerUpValue = 1;

    // state
    public bool isOn;

    // on serialize static data.
    public float timeAdd;
    /// <summary>
    /// Upper bound for the timer; each time switch step adds timeAdd seconds and the sum is clamped
    /// to this.
    /// </summary>
    public float timeMax;
    /// <summary>
    /// Target plate spin in degrees per second, reached over one second after turning on.
    /// </summary>
    public float rotateSpeed;

    // on serialize state
    private float time;

    /// <summary>
    /// Tweened toward rotateSpeed or zero; FixedUpdate turns the plate only while this is above
    /// zero.
    /// </summary>
    private float currentRotateSpeed;
    private Tween rotateTween;


    // time
    private bool lastActive;

    //  text
    public Text timeText;
    public Text globalTimeText;
    public Text loText;
    public Text medText;
    public Text hiText;
    public Text doorText;

    // on serialize no need

    private Sequence blinkSequence;

    // material
    public Material onMaterial;
    public Material offMaterial;
    public Renderer baseRenderer;

    // sound

    SoundGroupVariation variation;


    /// <summary>
    /// True while the door is closed and seconds remain; the countdown runs only in this state.
    /// </summary>
    public bool Active {
        get {
            return door.Mode == (int)DoorMode.CLOSED && time > 0;
        }
    }

    /// <summary>
    /// Zero while the door is open or the stand is off, otherwise power mode plus powerUpValue.
    /// </summary>
    public float Heat {
        get {
            if (door.doorOpened || !isOn)
            {
                return 0;
            }
            return (powerSwitch.Mode) + powerUpValue;
        }
    }

    public event Action<bool> OnHeat;

    public override void Awake()
    {
        base.Awake();

        // Switch and door events reach the handlers below, which change the timer, stop blinking
        // or update the labels.
        timeSwitch.OnSwitchMode += TimeSwitch_OnSwitchMode;
        stopSwitch.OnClick += StopSwitch_OnClick;
        door.OnSwitchMode += Door_OnSwitchMode;
        powerSwitch.OnSwitchMode += PowerSwitch_OnSwitchMode;
    }

    public override void Start()
    {
        TimeManager.Me.Register(TimeEventType.NextMinute, NextGlobalMinute);
        // Called once directly so the clock text is filled before the first minute event arrives.
        NextGlobalMinute(TimeManager.Me);
    }

    void OnDestroy()
    {
        TimeManager.Me.Unregister(TimeEventType.NextMinute, NextGlobalMinute);
    }

    public override void Update()
    {
        base.Update();

        // Sampled before the countdown, so the frame that drives time below zero still counts as
        // active at its start.
        var activeFromStart = Active;
        

        if (activeFromStart)
        {
            time -= Time.deltaTime;
        }

        //  turn on
        if (!lastActive && activeFromStart )
        {
            // Rising edge: inactive last frame, active now, for example after closing the door
            // with time left.
            TurnOn();
        }
        //  turn off
        if (lastActive && !Active )
        {
            // timeEnd is true only when this frame's countdown crossed zero; a stop click or an
            // opened door makes the stand inactive before the countdown, so they end without the
            // cue.
            var timeEnd = activeFromStart && time < 0;
            TurnOff(timeEnd);
        }

        // Read again after the countdown so the next frame compares against the state after this
        // tick.
        lastActive = Active;

        UpdateTimeText();
    }


    private int previousIntTime = -1;

    void UpdateTimeText()
    {
        // time pvoides in secounds
        int intTime = time < 0 ? 0 : Mathf.CeilToInt(time);
        if (intTime == previousIntTime)
        {
            return;
        }
        // Example: 125 seconds shows 02:05; time is rounded up, so 0.3 s left shows 00:01.
        int minutes = intTime / 60;
        int seconds = intTime - (minutes * 60);

        timeText.text = minutes.ToString("D2") + ":" + seconds.ToString("D2");
    }


    void FixedUpdate()
    {
        if (currentRotateSpeed > 0)
        {

            // Adds currentRotateSpeed * fixedDeltaTime degrees about y to the plate's current
            // euler angles.
            Vector3 rotation = plate.rotation.eulerAngles;
            plate.MoveRotation(Quaternion.Euler(rotation.x, rotation.y + currentRotateSpeed * Time.fixedDeltaTime, rotation.z));
        }
    }

    /// <summary>
    /// Clears lastActive itself so Update sees no falling edge and TurnOff runs only once, without
    /// the end cue.
    /// </summary>
    public void Stop()
    {
        time = 0;
        lastActive = false;
        TurnOff(false);
    }

    void TurnOn()
    {
        isOn = true;

        // The running spin tween is killed so two tweens never write currentRotateSpeed at once.
        if (rotateTween != null)
        {
            rotateTween.Kill();
        }
        // Spins up from the current speed over one second, so a restart during spin-down continues
        // from that speed.
        rotateTween = DOTween.To(x => currentRotateSpeed = x, currentRotateSpeed, rotateSpeed, 1f);

        RunningSound(true);

        baseRenderer.sharedMaterial = onMaterial;
        // Forces the timer text to be written on the next UpdateTimeText, since a shown second is
        // never negative.
        previousIntTime = -1;
    }

    void TurnOff(bool timeEnd)
    {
        isOn = false;
        if (rotateTween != null)
        {
            rotateTween.Kill();
        }
        // Spins down to zero over one second from whatever speed the plate has.
        rotateTween = DOTween.To(x => currentRotateSpeed = x, currentRotateSpeed, 0, 1f);

        // Only a countdown reaching zero blinks the display and plays the end sound.
        if (timeEnd)
        {
            StartBlink();
            MasterAudio.PlaySound3DAtTransform("Microwave_End_Running", this.transform);
        }
        RunningSound(false);

        baseRenderer.sharedMaterial = offMaterial;
    }

    void StopSwitch_OnClick()
    {
        // Zeroing the timer makes Active false, so the next Update sees the falling edge and calls
        // TurnOff without the end cue.
        time = 0;
        StopBlink();
    }

    void TimeSwitch_OnSwitchMode(int obj)
    {
        // Example: with timeAdd 30 and timeMax 600, 590 seconds becomes 620 and is clamped to 600;
        // the mode argument is ignored.
        time += timeAdd;

        time = Mathf.Clamp(time, 0, timeMax);
        StopBlink();
    }

    void Door_OnSwitchMode(int obj)
    {
        StopBlink();

        // Shows the door label while open and clears it otherwise, typed over half a second.
        doorText.DOText(obj == (int)DoorMode.OPEN ? "door op." : string.Empty, .5f);
    }

    void PowerSwitch_OnSwitchMode(int obj)
    {
        switch (obj)
        {
            // Any mode other than 1 or 2 highlights lo.
            case 0:
            default:
                loText.DOColor(Color.red, 0.2f);
                medText.DOColor(Color.white, 0.2f);
                hiText.DOColor(Color.white, 0.2f);
                break;
            case 1:
                loText.DOColor(Color.white, 0.2f);
                medText.DOColor(Color.red, 0.2f);
                hiText.DOColor(Color.white, 0.2f);
                break;
            case 2:
                loText.DOColor(Color.white, 0.2f);
                medText.DOColor(Color.white, 0.2f);
                hiText.DOColor(Color.red, 0.2f);
                break;
        }
    }


    void StartBlink()
    {
        if (blinkSequence != null)
        {
            blinkSequence.Kill();
        }
        blinkSequence = DOTween.Sequence();
        // A loop count of -1 repeats forever, so the text blinks red and white until StopBlink
        // kills it.
        blinkSequence.SetLoops(-1);
        blinkSequence.Append(timeText.DOColor(Color.red, 0.3f)).Append(timeText.DOColor(Color.white, 0.3f));
        blinkSequence.Play();

    }
    void StopBlink()
    {
        if (blinkSequence != null)
        {
            blinkSequence.Kill();
            // Returns the text to white, since the killed sequence may have stopped on red.
            timeText.DOColor(Color.white, 0.1f);
            blinkSequence = null;
        }
    }

    void NextGlobalMinute(TimeManager tm)
    {
        globalTimeText.text = tm.GetHourMinuteString();
    }

    private void RunningSound(bool on)
    {
        if (on)
        {
            // If the loop is still playing, it is faded back up instead of starting a second copy.
            if (variation != null && variation.IsPlaying) // a sound is already playing
            {
                variation.FadeToVolume(1, 2.0f);
            }
            else
            {
                // start playing the sound and fade in.
                var res = MasterAudio.PlaySound3DAtTransform("Microwave_Running_Loop", this.transform);
                // The variation is kept only when MasterAudio returned one, so the off branch has
                // something to fade.
                if (res != null && res.ActingVariation != null)
                {
                    variation = res.ActingVariation;
                    variation.FadeToVolume(1, 2.0f);
                }
            }
        }
        else
        {
            if (variation != null)
            {
                // The reference is kept after fading, so a later TurnOn reuses it while it still
                // plays.
                variation.FadeOutNow();
            }
        }
    }
    #endregion


    #region Save

    public override WorkStandSave SaveYourself()
    {
        return new MicrowaveStandSave().Set(this);
    }

    public class MicrowaveStandSave : WorkStandSave
    {
        /// <summary>
        /// Remaining timer seconds of the stand being saved.
        /// </summary>
        public float time;

        public override WorkStandSave Set(WorkStand stand)
        {
            base.Set(stand);
            MicrowaveStand mStand = (MicrowaveStand)stand;
            time = mStand.time;
            // patch for error with don't starting sound if game saved when microwave on
            // oparation system turn stand on after load :)
            if (mStand.Active)
            {
                mStand.TurnOn();
            }
            return this;
        }

        public override void AfterLoad()
        {
            base.AfterLoad();
            // Only the timer is restored; the on state, spin and sound then follow from Update's
            // edge check.
            var stand = (MicrowaveStand)StandsManager.Me.GetWorkStand(id);
            if (stand != null)
            {
                stand.time = time;
            }
            else
            {
                Debug.LogError("LOAD: Missing MicrowaveStand " + id);
            }
        }
    }
    #endregion
}
