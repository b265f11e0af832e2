/*
 * Runs an orbit camera for a photo mode. Activate parks the pivot at one of cameraPoints, calls
 * GameManager's PauseTime and reveals the view through a fade sprite; Deactivate covers the view
 * again and hides the objects. Each frame, Update turns stick or arrow input into yaw and pitch on
 * the pivot, scaled by a momentum factor, and turns scroll or gamepad input into a zoom offset on
 * cameraParent, all clamped to the public ranges. Input and fades use unscaled time, so they keep
 * moving whatever Time.timeScale is. The Active property switches the shared photo effects on and
 * off.
 */
using System.Collections;

using UnityEngine;

using LanleTix;

public class CheckoutPhotoMode : MonoBehaviour
{
    public Camera camera;
    public Transform[] cameraPoints;
    [SerializeField]
    private Transform pivotBase;
    [SerializeField]
    private SpriteRenderer whiteFade;
    private float rotationY;
    private float rotationZ;
    public float cameraMinX = .14f;
    public float cameraMaxX = .4f; 
    public Transform cameraParent;
    public float rotationSpeed = 90f;
    public float zoomSpeed = 1.5f;
    public Transform tabletSlot;

    //Momentum
    private float momentum;
    /// <summary>
    /// momentumY and momentumZ hold the last stick input, so rotation coasts while momentum decays.
    /// </summary>
    private float momentumY;
    private float momentumZ;

    public float defaultRotationY;
    public float defaultRotationZ = 15f;

    public float rotationYMin = -100f;
    public float rotationYMax = 100f;
    public float rotationZMin = 15f;
    public float rotationZMax = 100f;

    /// <summary>
    /// Fade sprite colors: opaque black covers the view and transparent black reveals it.
    /// </summary>
    private Color shownFadeColor = new Color(0,0,0,1);
    private Color hiddenFadeColor = new Color(0,0,0,0);

    private bool _active;
    /// <summary>
    /// Setting true starts PhotoModeEffects on this camera and picks the checkout control hints;
    /// false turns the effects off. The setter runs these side effects on every assignment, even if
    /// the value is unchanged.
    /// </summary>
    public bool Active
    {
        get { return _active; }
        set { 
            this._active = value;
            if (this._active) {
                Singleton<PhotoModeEffects>.Me.TurnOn(camera);
                GUIKitchen.Me.photoMode.SetTutorialControlsScheme(PhotoModeControlsScheme.CheckoutPhotoMode);
            }
            else {
                Singleton<PhotoModeEffects>.Me.TurnOff();
            }
        }
    }

    public void Activate(float fadeOutDelay, float fadeOutTime, int CameraPointIndex, System.Action OnDone = null) {
        Singleton<GameManager>.Me.PauseTime();
        // A negative index, such as -1 when FindLastIndex finds no occupied slot, falls back to
        // the first camera point.
        var index = CameraPointIndex >= 0 ? CameraPointIndex : 0;

        pivotBase.gameObject.SetActive(true);
        pivotBase.SetParent(cameraPoints[index]);
        pivotBase.localPosition = Vector3.zero;
        gameObject.SetActive(true);

        // With zero delay and zero time, the view shows at once and OnDone runs synchronously;
        // otherwise ActivateInTime fades the view in and calls OnDone later.
        if (fadeOutDelay > 0 || fadeOutTime > 0) {
            StartCoroutine(ActivateInTime(fadeOutDelay, fadeOutTime, OnDone));
        }
        else {
            Active = true;
            this.whiteFade.color = this.hiddenFadeColor;
            if (OnDone != null) OnDone();
        }
    }

    public void Deactivate(float fadeInDelay, float fadeInTime, System.Action OnDone = null) {
        Singleton<GameManager>.Me.UnpauseTime();
        if (fadeInDelay > 0 || fadeInTime > 0) {
            // The named argument keeps disableTime at -1, so the objects are hidden only after the
            // fade finishes.
            StartCoroutine(DeactivateInTime(fadeInDelay, fadeInTime, OnDone: OnDone));
        }
        else {
            Active = false;
            this.whiteFade.color = this.shownFadeColor;
            this.gameObject.SetActive(false);
            pivotBase.gameObject.SetActive(false);
            if(OnDone != null) OnDone();
        }
    }

    public void ResetPivot() {
        this.rotationY = this.defaultRotationY;
        this.rotationZ = this.defaultRotationZ;
        this.pivotBase.localRotation = Quaternion.Euler(0, this.rotationY, this.rotationZ);
        // momentumY and momentumZ are left as they are; they only act multiplied by momentum,
        // which is now zero.
        this.momentum = 0f;
    }

    void Update()
    {
        if (Singleton<PhotoModeEffects>.Me.WaitingForScreenshotAction){
            return;
        }

        var horizontal = JoyfulInput.GetAxisRaw("Horizontal");
        var vertical = JoyfulInput.GetAxisRaw("Vertical");
        // Wheel input is scaled by .02 and then by zoomSpeed below, moving the camera along local
        // X.
        var scrollWheel = JoyfulInput.GetAxisRaw("Mouse ScrollWheel", InputLibraryType.KEYBOARD) * .02f;
        if (scrollWheel == 0) //if 0, then use Gamepad
            scrollWheel = JoyfulInput.GetAxisRaw("Mouse Y", InputLibraryType.JOYSTICK) * .12f * Time.unscaledDeltaTime;

        var cameraPostion = this.cameraParent.localPosition;

        if (horizontal != 0 || vertical != 0)
        {
            // Full stick adds 2 per second: at 60 fps that is about 0.033 per frame, so momentum
            // reaches the cap of 1 after half a second.
            this.momentum += Mathf.Max(Mathf.Abs(horizontal), Mathf.Abs(vertical)) * Time.unscaledDeltaTime * 2f;
            this.momentum = (this.momentum > 1f) ? 1f : this.momentum;
            this.momentum = (this.momentum < 0f) ? 0f : this.momentum;
            // Kept so that rotation carries on in this direction after release.
            this.momentumY = horizontal;
            this.momentumZ = vertical;
            // Horizontal input is negated for yaw, while vertical input adds to pitch.
            rotationY -= horizontal * Time.unscaledDeltaTime * this.rotationSpeed * this.momentum;
            rotationZ += vertical * Time.unscaledDeltaTime * this.rotationSpeed * this.momentum;
        }
        else 
        {
            // Momentum decays at 3 per second, so coasting from full momentum stops after about a
            // third of a second.
            this.momentum -= Time.unscaledDeltaTime * 3f;
            this.momentum = (this.momentum > 1f) ? 1f : this.momentum;
            this.momentum = (this.momentum < 0f) ? 0f : this.momentum;
            rotationY -= this.momentumY * Time.unscaledDeltaTime * this.rotationSpeed * this.momentum;
            rotationZ += this.momentumZ * Time.unscaledDeltaTime * this.rotationSpeed * this.momentum;
        }
        // Positive scroll lowers local X; the clamp below keeps it between cameraMinX and
        // cameraMaxX.
        cameraPostion.x -= scrollWheel * this.zoomSpeed;

        this.rotationY = Mathf.Clamp(this.rotationY, this.rotationYMin, this.rotationYMax);
        this.rotationZ = Mathf.Clamp(this.rotationZ, this.rotationZMin, this.rotationZMax);
        cameraPostion.x = Mathf.Clamp(cameraPostion.x, this.cameraMinX, this.cameraMaxX);

        var p = this.pivotBase.localPosition;
        // Pivot height follows pitch through GetPivotPositionOffsetY.
        p.y = this.GetPivotPositionOffsetY(rotationZ);
        this.pivotBase.localPosition = p;
        this.pivotBase.localRotation = Quaternion.Euler(0, rotationY, rotationZ);
        this.cameraParent.localPosition = cameraPostion;
    }

    /// <summary>
    /// Maps the pitch above rotationZMin linearly onto a height from -0.16 to -0.21, capped after
    /// 50 degrees. For example, rotationZ 40 with a minimum of 15 gives 25, 25/50 = 0.5, and -0.16
    /// - 0.025 = -0.185.
    /// </summary>
    private float GetPivotPositionOffsetY(float rotationZ) {
        rotationZ -= this.rotationZMin;
        rotationZ = Mathf.Clamp(rotationZ, 0, 50f);
        return -.16f + (-.05f * (rotationZ / 50f));
    }

    /// <summary>
    /// The sprite is set opaque first, so the fade always starts from a covered view.
    /// </summary>
    public IEnumerator ActivateInTime(float fadeOutDelay, float fadeOutTime, System.Action OnDone = null) {
        Active = true;
        this.whiteFade.color = this.shownFadeColor;
        yield return new WaitForSeconds(fadeOutDelay);
        yield return StartCoroutine(FadeToColor(this.whiteFade, this.hiddenFadeColor, fadeOutTime));
        if (OnDone != null) OnDone();
    }

    //disableTime - Object realy disable after fade or if it value == -1 disable after fade, it mean t have 2 time
    public IEnumerator DeactivateInTime(float fadeInDelay, float fadeInTime, float disableTime = -1f, System.Action OnDone = null) {
        Active = false;
        this.whiteFade.color = this.hiddenFadeColor;
        yield return new WaitForSeconds(fadeInDelay);
        if (disableTime < 0) {
            yield return StartCoroutine(FadeToColor(this.whiteFade, this.shownFadeColor, fadeInTime));
        }
        else {
            // The fade runs alongside the wait. Disabling this object stops its coroutines, so a
            // disableTime shorter than fadeInTime leaves the fade partway.
            StartCoroutine(FadeToColor(this.whiteFade, this.shownFadeColor, fadeInTime));
            yield return new WaitForSeconds(disableTime);
        }
        gameObject.SetActive(false);
        pivotBase.gameObject.SetActive(false);
        if(OnDone != null) OnDone();
    }

    /// <summary>
    /// Lerps from the sprite's current color. passedTime is clamped so the last step lands exactly
    /// at t = 1, and a time of zero skips the loop and sets targetColor directly. A time of .3 at
    /// 60 fps takes about 18 frames.
    /// </summary>
    IEnumerator FadeToColor(SpriteRenderer sprite, Color targetColor, float time = 1f) {
        Color startColor = sprite.color;
        float passedTime = 0f;
        while (passedTime < time) {
            passedTime += Time.unscaledDeltaTime;
            if (passedTime > time) passedTime = time;
            sprite.color = Color.Lerp(startColor, targetColor, passedTime / time);
            yield return null;
        }
        sprite.color = targetColor;
    }
}
