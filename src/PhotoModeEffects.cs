/*
 * Runs the in-game photo mode on a given camera: TurnOn adds a colour-grading LUT effect and a
 * depth-of-field effect (reusing an existing one after backing up its settings) and hands the UI
 * over to the photo-mode screen, and TurnOff restores everything through RevertCameraParameters.
 * While photo mode is on, the Set* methods are driven from the photo UI to change LUT, blend,
 * focus, field of view and tilt. Update toggles the UI and starts screenshots from keyboard or
 * gamepad. TakingScreenshot hides the UI for one frame, reads the screen into a texture and passes
 * it to the photo UI. The static helpers render cameras into textures and write JPG files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityStandardAssets.CinematicEffects;

public class PhotoModeEffects : LanleTix.Singleton<PhotoModeEffects>
{
    /// <summary>
    /// Disabled turns the effect off; Distance and OnClick both switch it on with no focus
    /// transform, and OnClick gets its target later through SetDofPoint.
    /// </summary>
    public enum DofMode
    {
        Disabled,
        Distance,
        OnClick,
    }

    public bool PhotoModeEnabled { get; private set; }
    public bool BlockPhotomode;

    /// <summary>
    /// After SortEffectsByName, index 0 holds null, so SetLut(0) means "no LUT".
    /// </summary>
    public List<Texture2D> luts;
    public List<Sprite> frames;
    public List<Sprite> logos;
    private AmplifyColorEffect lutEffect;
    private DepthOfField dofEffect;
    private Transform dofTarget;

    /// <summary>
    /// The DOF settings found on the camera at TurnOn, written back by RevertCameraParameters;
    /// dofExistsBackup false means the component was added here and is destroyed instead.
    /// </summary>
    private bool dofExistsBackup;
    private bool dofEnabledBackup;
    private Transform dofTargetBackup;
    private float dofRangeBackup;
    private float dofRadiousBackup;

    private Camera photoCamera;

    private bool _hideUi;
    /// <summary>
    /// Writes are dropped while LockUI is true, so callers that need to change both must set HideUI
    /// before locking and unlock before showing.
    /// </summary>
    public bool HideUI
    {
        get
        {
            return _hideUi;
        }
        set
        {
            if (!LockUI)
            {
                _hideUi = value;

                // Pushes the value to the fade only when it differs from the fade's current
                // target.
                if (GUIKitchen.Me.fadeInPhotoMode.ToFadeOut != value)
                    GUIKitchen.Me.fadeInPhotoMode.ToFadeOut = value;
            }
        }
    }
    public bool WaitingForScreenshotAction { get; set; }
    public bool LockUI { get; set; }

    /// <summary>
    /// Edge detection for the analog right trigger, so one press past zero fires one screenshot; it
    /// is set false on firing and only resets once the axis falls back to zero or below.
    /// </summary>
    private bool _isAxisUp = true;

    private float fovOnEntry;
    /// <summary>
    /// The PhotoModeEnabled guard stops a second call from adding another LUT component and
    /// overwriting the DOF backups with photo-mode values.
    /// </summary>
    public void TurnOn(Camera cam)
    {
        if (PhotoModeEnabled)
            return;

        PhotoModeEnabled = true;

        // Taken from Camera.main, not from cam, so the photo camera starts at the game camera's
        // current FOV, and this value is what RevertCameraParameters restores.
        fovOnEntry = Camera.main.fieldOfView;
        cam.fieldOfView = fovOnEntry;

        photoCamera = cam;
        // A new LUT component is added on each entry; RevertCameraParameters destroys it unless
        // told to keep it.
        lutEffect = photoCamera.gameObject.AddComponent<AmplifyColorEffect>();
        dofEffect = photoCamera.gameObject.GetComponent<DepthOfField>();
        if (dofEffect)
        {
            dofExistsBackup = true;
            dofEnabledBackup = dofEffect.enabled;
            dofTargetBackup = dofEffect.focusTransform;
            dofRangeBackup = dofEffect.focusRange;
            dofRadiousBackup = dofEffect.radius;
        }
        else
        {
            dofEffect = photoCamera.gameObject.AddComponent<DepthOfField>();
            dofExistsBackup = false;
        }
        // The DOF starts off with no focus target, whatever it was before; SetDof turns it on
        // later.
        dofEffect.enabled = false;
        dofEffect.focusTransform = null;
        dofEffect.Radious = 20f;
        // Helper object that SetDofPoint moves to the clicked point; parented to the camera so it
        // follows the camera.
        dofTarget = new GameObject().transform;
        dofTarget.parent = photoCamera.transform;

        LanleTix.Singleton<KitchenInput>.Me.SetCursor(false, true);
        LanleTix.Singleton<KitchenInput>.Me.TurnOffHover();
        GUIKitchen.Me.PhotoMode(true);
    }

    /// <summary>
    /// Set for the length of TakingScreenshot so MakeScreenshot cannot start a second capture over
    /// it.
    /// </summary>
    private bool duringScreenshotting;

    public void TurnOff()
    {
        // Restoring runs after the enabled check, so it only happens when photo mode is on.
        if (!PhotoModeEnabled)
            return;
        // Must run while photoCamera and the effect references are still set, before the flag is
        // cleared.
        RevertCameraParameters();
        PhotoModeEnabled = false;

        GUIKitchen.Me.PhotoMode(false);
        LanleTix.Singleton<KitchenInput>.Me.SetCursor(true);
    }

    /// <summary>
    /// With destroyLut false the LUT component is kept and only its texture cleared, so the grading
    /// stops but the component remains on the camera.
    /// </summary>
    public void RevertCameraParameters(bool destroyLut = true)
    {
        if (dofEffect)
        {
            if (dofExistsBackup)
            {
                dofEffect.enabled = dofEnabledBackup;
                dofEffect.focusTransform = dofTargetBackup;
                dofEffect.focusRange = dofRangeBackup;
                dofEffect.Radious = dofRadiousBackup;
            }
            else
                Destroy(dofEffect);
        }

        if (destroyLut)
            Destroy(lutEffect);
        else
            lutEffect.LutTexture = null;

        // The game camera restores FOV through FpsCamera's own call; any other photo camera is set
        // directly and the UI camera is matched to it.
        if (photoCamera == FpsCamera.Me.normalCamera)
            FpsCamera.Me.ChangeCamerasFOV(fovOnEntry, 0);
        else
        {
            photoCamera.fieldOfView = fovOnEntry;
            FpsCamera.Me.ChangeUICameraFOV(fovOnEntry);
        }
    }

    /// <summary>
    /// Inverts the slider, so f = 0.25 sets BlendAmount to 0.75 and f = 1 sets it to 0.
    /// </summary>
    public void SetLutBlend(float f)
    {
        lutEffect.BlendAmount = 1 - f;
    }

    /// <summary>
    /// The component is disabled whenever the chosen entry is null, such as index 0 after sorting.
    /// </summary>
    public void SetLut(int id)
    {
        lutEffect.LutTexture = luts[id];
        lutEffect.enabled = lutEffect.LutTexture != null;
    }

    public void SetDofRange(float f)
    {
        if (dofEffect != null)
            dofEffect.focusRange = f;
    }
    public void SetDofDistance(float f)
    {
        if (dofEffect != null)
            dofEffect.focusPlane = f;
    }

    public void SetDof(DofMode currentDof)
    {
        switch (currentDof)
        {
            case DofMode.Disabled:
                dofEffect.enabled = false;
                break;
            case DofMode.Distance:
            case DofMode.OnClick:
                dofEffect.enabled = true;
                dofEffect.focusTransform = null;
                break;
        }
    }

    /// <summary>
    /// point is a world position; assigning the helper makes the DOF track it.
    /// </summary>
    public void SetDofPoint(Vector3 point)
    {
        dofTarget.position = point;
        dofEffect.focusTransform = dofTarget;
    }

    /// <summary>
    /// Falls back to the configured default when no photo camera has been set yet.
    /// </summary>
    public float GetCameraFov()
    {
        if (photoCamera != null)
            return photoCamera.fieldOfView;
        return Constants.GetCameraFov();
    }

    public void SetCameraFov(float f)
    {
        photoCamera.fieldOfView = f;
        FpsCamera.Me.ChangeUICameraFOV(f);
    }

    /// <summary>
    /// Keeps the camera's current pitch and yaw and replaces only the roll, negated, so f = 10
    /// gives a roll of -10 degrees.
    /// </summary>
    public void SetCameraTilt(float f)
    {
        var euler = photoCamera.transform.localRotation.eulerAngles;
        photoCamera.transform.localRotation = Quaternion.Euler(euler.x, euler.y, -f);
    }

    /// <summary>
    /// immediate sets the fade alpha at once instead of waiting for the fade, which the screenshot
    /// capture needs.
    /// </summary>
    private void SetVisible(bool visible, bool immediate = false)
    {
        if (visible)
        {
            // Unlock first, otherwise the HideUI write below would be ignored.
            LockUI = false;
            HideUI = false;
            if (immediate)
                GUIKitchen.Me.fadeInPhotoMode.Alpha = 1f;
            LanleTix.Singleton<KitchenInput>.Me.SetCursor(false, true);
        }
        else
        {
            // Hide before locking, because once LockUI is true the HideUI setter drops the write.
            HideUI = true;
            LockUI = true;
            if (immediate)
                GUIKitchen.Me.fadeInPhotoMode.Alpha = 0f;
            GUIKitchen.Me.photoMode.CancelScreenshotAction();
            LanleTix.Singleton<KitchenInput>.Me.SetCursor(false);
        }
    }

    #region Screenshot

    /// <summary>
    /// Sorting here makes the null "no LUT" entry sit at index 0 before any SetLut call.
    /// </summary>
    protected override void Init()
    {
        base.Init();
        SortEffectsByName();
    }
    private void Update()
    {
        if (PhotoModeEnabled)
        {
            // Passing the current HideUI toggles the state: hidden UI becomes visible and visible
            // UI becomes hidden and locked.
            if (JoyfulInput.GetButtonDown("Shift", InputLibraryType.KEYBOARD) || JoyfulInput.GetButtonDown("ScrollUp", InputLibraryType.JOYSTICK))
                SetVisible(HideUI);
        }

        var axisVal = JoyfulInput.GetAxis("RightTrigger", InputLibraryType.JOYSTICK);

        if (PhotoModeEnabled)
        {
            // When the previous shot is still waiting for the player's choice, the same input
            // cancels that choice instead of taking a new shot.
            if (JoyfulInput.GetButtonDown("Screenshot", InputLibraryType.KEYBOARD) || (axisVal > 0f && _isAxisUp))
            {
                _isAxisUp = false;

                if (WaitingForScreenshotAction)
                    GUIKitchen.Me.photoMode.CancelScreenshotAction();
                else
                    MakeScreenshot();
            }
        }

        if (axisVal <= 0f)
            _isAxisUp = true;
    }

    public void MakeScreenshot()
    {
        // No capture is possible before TurnOn has set a camera, or while another capture is
        // running.
        if (photoCamera == null || duringScreenshotting)
            return;

        StartCoroutine(TakingScreenshot());
    }

    private IEnumerator TakingScreenshot()
    {
        duringScreenshotting = true;

        // Hides the photo UI with alpha 0 straight away so it is absent from the frame being read.
        SetVisible(false, true);

        // ReadPixels must run after the frame is fully rendered, so the coroutine waits until the
        // end of the frame.
        yield return new WaitForEndOfFrame();

        MasterAudio.PlaySound("ScreenShot");

        // Reads the whole screen at its current size from the back buffer.
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        // The UI is restored right after the pixels are read, so it is hidden for about one frame.
        SetVisible(true, true);

        GUIKitchen.Me.photoMode.OnScreenshotTaken(texture);
        duringScreenshotting = false;
        // From now on the screenshot input cancels the pending action until the photo UI clears
        // this flag.
        WaitingForScreenshotAction = true;
    }

    /// <summary>
    /// Renders the main camera and then the UI camera into one render texture, so the UI is drawn
    /// over the scene, and reads the result into a new texture that the caller owns; camera targets
    /// and the active render texture are reset afterwards.
    /// </summary>
    public static Texture2D RenderMainCameraToTexture2DWithResolution(int width, int height, Camera main, Camera uiCamera)
    {
        RenderTexture rt = new RenderTexture(width, height, 24);

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        main.targetTexture = rt;
        uiCamera.targetTexture = rt;
        main.Render();
        uiCamera.Render();

        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        main.targetTexture = null;
        uiCamera.targetTexture = null;
        RenderTexture.active = null;

        Destroy(rt);

        return tex;
    }

    /// <summary>
    /// Renders at screen size times scale, then reads back only a centred band that matches
    /// targetAspect.
    /// </summary>
    public static Texture2D RenderMainCameraToTexture2DWithAspectRatioAndScale(Camera main, Camera uiCamera, float targetAspect = 16f / 9, float scale = 1)
    {
        // A zero or negative aspect falls back to the screen's own ratio, which normally sends the
        // code past both crop branches.
        if (targetAspect <= 0)
            targetAspect = (float)Screen.width / Screen.height;

        int width = (int)(Screen.width * scale);
        int height = (int)(Screen.height * scale);

        RenderTexture rt = new RenderTexture(width, height, 24);
        int left = 0;
        int bottom = 0;
        float size = ((float)width) / height;

        // Wider target than the render: the height is cut down. Example: 1920x1080 with 21:9 gives
        // height floor(1080 * 16/21) = 822 and bottom = (1080 - 822) / 2 = 129.
        if (targetAspect > size)
        {
            height = Mathf.FloorToInt(height * (size / targetAspect));

            // Bottom and left offsets use the scaled render texture sizes, so the crop is centred
            // on the rendered image.
            if (height > rt.height)
                height = rt.height;
            else
                bottom = (rt.height - height) / 2;
        }
        else if (targetAspect < size)
        {
            width = Mathf.FloorToInt(width * (targetAspect / size));

            if (width > rt.width)
                width = rt.width;
            else
                left = (rt.width - width) / 2;
        }

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        main.targetTexture = rt;
        uiCamera.targetTexture = rt;
        main.Render();
        uiCamera.Render();

        RenderTexture.active = rt;
        // Reads only the crop rectangle from the render texture into a texture of exactly that
        // size.
        tex.ReadPixels(new Rect(left, bottom, width, height), 0, 0);
        tex.Apply();

        main.targetTexture = null;
        uiCamera.targetTexture = null;
        RenderTexture.active = null;

        Destroy(rt);

        return tex;
    }

    /// <summary>
    /// Encodes as JPG at quality 90, makes sure the Screenshots folder under the game data
    /// directory exists, and returns the full path written.
    /// </summary>
    public static string SaveScreenshot(Texture2D tex)
    {
        byte[] bytes = tex.EncodeToJPG(90);
        string path = LanleTix.Singleton<SaveLoadManager>.me.BaseGameDataDirectory + "/Screenshots";
        DateTime time = DateTime.Now;
        // The timestamp goes down to hundredths of a second so successive shots get distinct
        // names.
        string name = "screen." + time.ToString("yyyy-MM-dd.HH-mm-ss-ff");
        LanleTix.Singleton<SaveLoadManager>.Me.CreateDirectoryIfNotExist(path);
        string fullPath = path + "/" + name + ".jpg";
        Debug.Log("SCREENSHOT SAVED TO " + fullPath);
        File.WriteAllBytes(fullPath, bytes);

        return fullPath;
    }

    public static void SaveScreenshotToPath(Texture2D tex, string fullPath)
    {
        byte[] bytes = tex.EncodeToJPG(90);
        File.WriteAllBytes(fullPath, bytes);
    }

    /// <summary>
    /// Drops null entries, puts a single null at the front, and orders the rest by the localized
    /// text of each texture's name.
    /// </summary>
    [ContextMenu("Sort effects by name")]
    public void SortEffectsByName()
    {
        var filteredLuts = new List<Texture2D>(luts.Where(x => x != null));
        luts = new List<Texture2D>() { null };
        luts.AddRange(filteredLuts.OrderBy(x => Localization.Get(x.name)));
    }

	#endregion
}
