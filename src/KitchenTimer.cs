/*
 * Runs a dial timer that the player picks up, zooms in on to set in 10-second and 1-minute steps
 * up to 10:00, then counts down and rings. Update drives it all: it ticks RemainingTime down,
 * turns the selector, and routes AltClick, RightClick, scroll, trigger and keyboard input to the
 * setting steps. Minutes and Seconds hold the dialed value, and every step rewrites RemainingTime
 * from them, while ringing zeroes them again. Setting mode freezes game time and moves the model
 * in front of the camera until it is confirmed or cancelled. A nested save class stores counting,
 * ringing and remaining time and restarts sound and display on load.
 */
using System.Collections;
using UnityEngine;
using DarkTonic.MasterAudio;

public class KitchenTimer : DummyMovable {
    /// <summary>
    /// A full turn is 10 minutes: 0.6 degrees per second times 600 seconds is 360, and 0.6 times 60
    /// gives the 36 degrees per minute.
    /// </summary>
    public const float AnglesPerMinute = 36f;
    public const float AnglesPerSecond = 0.6f;
    /// <summary>
    /// Dial limits: minutes run 0 to 10 and seconds 0 to 50 in steps of 10, and the step methods
    /// keep the total at or below 10:00.
    /// </summary>
    private const int maxMinutes = 10;
    private const int maxSeconds = 50;

    [SerializeField] private Transform modelTransform;
    [SerializeField] private Transform selectorTransform;
    [SerializeField] private Transform zoomTransformRelativeToCamera;
    [SerializeField] private GameObject lightObject;
    [SerializeField] private AudioSource soundSource;
    [SerializeField] private AudioSource singleTickSource;

    [SerializeField] private AudioClip timerSetClip;
    [SerializeField] private AudioClip timerGoesOffClip;

    [Tooltip("In case timer is thrown out through the window, it'll stop ringing after set amount of time.")]
    public float timeToTurnOff = 60f;

    /// <summary>
    /// Previous trigger state, so the trigger helpers report only the frame a trigger goes from
    /// released to pressed.
    /// </summary>
    private bool lastLTState, lastRTState;

    public float Minutes { get; private set; }
    public float Seconds { get; private set; }

    /// <summary>
    /// Recomputed from Minutes and Seconds by every dial step; the countdown lowers it but never
    /// writes back into the dials.
    /// </summary>
    public float RemainingTime { get; set; }
    public float CountedTime => Minutes * 60 + Seconds;

    public override bool CanThrow => !IsSettingTime;
    public bool HoldsInHands => KitchenInput.IsInPlayerHand(this);

    public bool IsSettingTime { get; private set; }
    public bool IsCountingDown { get; private set; }
    public bool IsRinging { get; private set; }
    public bool IsOutOfKitchen { get; private set; }
    
    // Update is called once per frame
    public override void Update() {
        // Returning early while paused stops both the countdown and input handling.
        if (GameManager.Paused) return;

        if (IsCountingDown) {
            RemainingTime -= Time.deltaTime;

            // Crossing zero ends the countdown and starts ringing, which zeroes the dials, so the
            // rotation below lands at 0.
            if (RemainingTime < 0) {
                EndCountingDown(true);
            }

            UpdateRotation();
        }

        // The not-setting condition keeps this branch and the setting branch apart within a frame,
        // so the AltClick that opens setting is not also read as confirming it. The setting branch
        // runs whether or not the timer is still in hand.
        if (KitchenInput.IsInPlayerHand(this) && !GUIGenericWindow.AnyWindowActive && !IsSettingTime) {
            if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH)) {

                if (IsRinging) {
                    EndRinging();
                }
                else {
                    StartSetting();
                }
            }
        }
        else if (IsSettingTime) {

            // AltClick confirms and may start the countdown, while RightClick leaves setting
            // without starting it.
            if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH)) {
                EndSetting();
            }
            else if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH)) {
                ExitSetting();
            }

            // On a gamepad the scroll buttons add a minute or ten seconds and the triggers take
            // them away.
            if (JoyfulInput.IsJoystickControl) {
                if (JoyfulInput.GetButtonDown("ScrollUp", InputLibraryType.JOYSTICK)) {
                    AddMinutes();
                }
                if (JoyfulInput.GetButtonDown("ScrollDown", InputLibraryType.JOYSTICK)) {
                    AddSeconds();
                }

                if (LeftTriggerDown()) {
                    SubstractMinute();
                }
                if (RightTriggerDown()) {
                    SubstractSeconds();
                }
            }
            else {
                var vertical = JoyfulInput.GetAxisRaw("Vertical", InputLibraryType.KEYBOARD);
                var horizontal = JoyfulInput.GetAxisRaw("Horizontal", InputLibraryType.KEYBOARD);
                var sortButton = JoyfulInput.GetButtonDown("Sort", InputLibraryType.KEYBOARD);
                // The axis sign picks the direction and the button-down check limits it to one
                // step per press; a left horizontal press removes a minute, otherwise Sort adds
                // one.
                if (vertical != 0 && JoyfulInput.GetButtonDown("Vertical", InputLibraryType.KEYBOARD)) {
                    if (vertical < 0) {
                        SubstractSeconds();
                    }
                    else {
                        AddSeconds();
                    }
                }
                if (JoyfulInput.GetButtonDown("Horizontal", InputLibraryType.KEYBOARD) && horizontal < 0) {
                    SubstractMinute();
                }
                else if (sortButton) {
                    AddMinutes();
                }
            }
        }

        
        // Ringing past z 5 starts one turn-off wait; the flag stops later frames from starting
        // more coroutines.
        if (transform.position.z > 5f && IsRinging && !IsOutOfKitchen) {
            IsOutOfKitchen = true;
            StartCoroutine(WaitToTurnOffTimer(timeToTurnOff));
        }
    }

    private void OnDestroy() {
        EnviroGUI.Me.HideTimer(this);
    }

    /// <summary>
    /// Wraps below zero: 0:00 goes to 10:00 but 0:30 goes to 9:30, since 10 minutes plus any
    /// seconds would pass the limit.
    /// </summary>
    private void SubstractMinute() {
        if (Minutes > 0) {
            Minutes--;
        }
        else if (Minutes == 0) {
            if (Seconds == 0) {
                Minutes = maxMinutes;
            }
            else {
                Minutes = maxMinutes - 1;
            }
        }

        UpdateRemainingTime();
        singleTickSource.Play();
    }

    /// <summary>
    /// Wraps upward: 9:00 goes to 10:00, but 9:20 goes to 0:20 because 10:20 is over the limit, and
    /// 10:00 goes back to 0:00.
    /// </summary>
    private void AddMinutes() {
        if (Minutes < maxMinutes - 1) {
            Minutes++;
        }
        else if (Minutes == maxMinutes - 1) {
            if (Seconds == 0) {
                Minutes++;
            }
            else {
                Minutes = 0;
            }
        }
        else if (Minutes == maxMinutes) {
            Minutes = 0;
        }

        UpdateRemainingTime();
        singleTickSource.Play();
    }

    /// <summary>
    /// An off-step value is first floored to its ten (23 to 20); a zero value borrows a minute, so
    /// 1:00 becomes 0:50 and 0:00 wraps to 9:50.
    /// </summary>
    private void SubstractSeconds() {
        if (Seconds % 10 != 0) {
            Seconds = Seconds - Seconds % 10;
        }
        else if (Seconds > 0) {
            Seconds -= 10;
        }
        else if (Seconds == 0) {
            Seconds = maxSeconds;
            SubstractMinute();
        }

        UpdateRemainingTime();
        singleTickSource.Play();
    }

    /// <summary>
    /// An off-step value rounds up (23 to 30), and 10:00 wraps to 0:00. Passing 50 seconds resets
    /// them to 0 and carries a minute, so 0:50 becomes 1:00 and 9:50 becomes 10:00.
    /// </summary>
    private void AddSeconds() {
        if (Seconds % 10 != 0) {
            Seconds = Seconds + 10 - Seconds % 10;
        }
        else if (Minutes == maxMinutes && Seconds == 0) {
            Minutes = 0;
        }
        else if (Seconds <= maxSeconds) {
            Seconds += 10;
        }

        if (Seconds > maxSeconds) {
            Seconds = 0;
            AddMinutes();
        }

        UpdateRemainingTime();
        singleTickSource.Play();
    }

    private void ResetTimer() {
        Minutes = Seconds = 0;
        UpdateRemainingTime();
    }

    private void UpdateRemainingTime() {
        RemainingTime = Minutes * 60 + Seconds;
        UpdateRotation();
    }

    /// <summary>
    /// The selector angle on local Z is proportional to time left: 2:30 is 150 s times 0.6, which
    /// is 90 degrees.
    /// </summary>
    private void UpdateRotation() {
        selectorTransform.localRotation = Quaternion.Euler(0, 0, RemainingTime * AnglesPerSecond);
    }

    /// <summary>
    /// Picking the timer up silences it if it is ringing.
    /// </summary>
    public override void OnLeftClick() {
        base.OnLeftClick();
        OnPickUp();
    }

    private void OnPickUp() {
        if (IsRinging) {
            EndRinging();
        }
    }

    private void OnPutDown() {
        if (IsRinging) {
            EndRinging();
        }
    }
    
    /// <summary>
    /// Cancels any running countdown and reloads RemainingTime from the last dialed Minutes and
    /// Seconds, so an interrupted countdown restarts from its dialed value. Time scale 0 freezes
    /// scaled game time while the model sits at the zoom pose under the main camera.
    /// </summary>
    private void StartSetting() {
        IsSettingTime = true;

        if (IsCountingDown) {
            EndCountingDown(false);
        }
        if (IsRinging) {
            EndRinging();
        }

        UpdateRemainingTime();

        Time.timeScale = 0f;
        modelTransform.parent = Camera.main.transform;
        modelTransform.localPosition = zoomTransformRelativeToCamera.localPosition;
        modelTransform.localRotation = zoomTransformRelativeToCamera.localRotation;

        if (lightObject != null) lightObject.SetActive(true);

        EnviroGUI.Me.ShowTimerUI(this);
    }

    /// <summary>
    /// After leaving setting, a dialed 0:00 starts no countdown.
    /// </summary>
    private void EndSetting () {
        ExitSetting();
        UpdateRemainingTime();

        if (RemainingTime > 0) {
            StartCountingDown();
        }
    }
    
    /// <summary>
    /// Undoes StartSetting's time freeze, camera parenting and light, leaving RemainingTime at the
    /// dialed value without counting.
    /// </summary>
    private void ExitSetting() {
        IsSettingTime = false;

        Time.timeScale = 1f;
        modelTransform.parent = transform;
        modelTransform.localPosition = Vector3.zero;
        modelTransform.localRotation = Quaternion.Euler(0, 0, 0);

        if (lightObject != null) lightObject.SetActive(false);

        EnviroGUI.Me.HideTimerUI();
    }

    private void StartCountingDown() {
        IsCountingDown = true;
        MasterAudio.PlaySound3DAtTransform("timer_set", transform);
        
        EnviroGUI.Me.ShowTimer(this);
    }

    /// <summary>
    /// True means the countdown ran out and rings; false means it was cancelled and only the
    /// on-screen timer is hidden. Sounds at this transform stop either way.
    /// </summary>
    private void EndCountingDown(bool withTime) {
        IsCountingDown = false;

        MasterAudio.StopAllSoundsOfTransform(transform);
        

        if (withTime) {
            StartRinging();
        }
        else {
            EnviroGUI.Me.HideTimer(this);
        }
    }

    /// <summary>
    /// Zeroing the dials here means the next setting starts from 0:00.
    /// </summary>
    private void StartRinging() {
        IsRinging = true;
        ResetTimer();

        MasterAudio.StopAllSoundsOfTransform(transform);
        MasterAudio.PlaySound3DAtTransform("timer_goes_off", transform);
    }

    /// <summary>
    /// Called by the in-hand AltClick, pick-up, the turn-off coroutine and, being public, other
    /// code.
    /// </summary>
    public void EndRinging() {
        IsRinging = false;
        
        MasterAudio.StopAllSoundsOfTransform(transform);
        EnviroGUI.Me.HideTimer(this);
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so this wait halts while Time.timeScale is 0.
    /// </summary>
    private IEnumerator WaitToTurnOffTimer (float waitTime) {
        yield return new WaitForSeconds(waitTime);

        EndRinging();
    }
    
    public override MovableSave SaveYourself() {
        return new KitchenTimerSave().Set(this);
    }


    /// <summary>
    /// Stores counting, ringing and remaining time; Minutes and Seconds are not stored.
    /// </summary>
    public class KitchenTimerSave : DummySave {
        public bool set, raised;
        public float remainingTime;

        public override IMovable AfterLoadMovable() {
            // The cast throws for a movable that is not a KitchenTimer, and a null result skips
            // restoring.
            KitchenTimer timer = (KitchenTimer)base.AfterLoadMovable();

            if (timer != null) {
                timer.IsCountingDown = set;
                timer.IsRinging = raised;
                timer.RemainingTime = remainingTime;
                
                // A restored countdown resumes from remainingTime with its sound and on-screen
                // timer restarted.
                if (timer.IsCountingDown) {
                    MasterAudio.PlaySound3DAtTransform("timer_set", timer.transform);
                    EnviroGUI.Me.ShowTimer(timer);
                }

                // StartRinging sets the flag again while restarting the ring sound, and it also
                // zeroes the dials.
                if (timer.IsRinging) {
                    timer.IsRinging = false;
                    timer.StartRinging();
                }
            }

            return timer;
        }

        public override MovableSave Set(IMovable movable) {
            base.Set(movable);
            KitchenTimer timer = (KitchenTimer)movable;

            set = timer.IsCountingDown;
            raised = timer.IsRinging;
            remainingTime = timer.RemainingTime;

            return this;
        }
    }


    /// <summary>
    /// Returns true only on the frame the axis goes above 0; while it is held, the early return
    /// keeps the stored state pressed.
    /// </summary>
    private bool LeftTriggerDown () {
        var pressed = JoyfulInput.GetAxisRaw("LeftTrigger", InputLibraryType.JOYSTICK) > 0;

        if (lastLTState && pressed) {
            return false;
        }

        lastLTState = pressed;
        return pressed;
    }

    private bool RightTriggerDown () {
        var pressed = JoyfulInput.GetAxisRaw("RightTrigger", InputLibraryType.JOYSTICK) > 0;

        if (lastRTState && pressed) {
            return false;
        }

        lastRTState = pressed;
        return pressed;
    }
}
