/*
 * Settings menu controller that copies stored player preferences into sliders, toggles and arrow
 * switchers, writes them back, and applies them to input, camera, text, hint, audio and video
 * systems. InitSettings or Show first wires the control listeners once, then ReadSettings loads
 * the stored values into the controls. Save reads every control, writes its key and applies it,
 * while LoadAndApplySettings applies stored values straight from preferences. Update runs each
 * frame while the menu object is active and handles joystick tab paging, saving, closing and
 * slider nudging. Hide and ShowTab both close an open language dropdown instead of acting.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GUISettings : MonoBehaviour
{
    private const string VSyncPlayerPrefs = "vsync";
    private const string CameraSmoothPrefs = "cameraSmooth";

    /// <summary>
    /// Stored camera smoothing is a speed between these numbers, not the slider position; the
    /// slider's 0..1 range maps 0 to 24 and 1 to 14 (see SetCameraSmooth).
    /// </summary>
    private const float DefaultCameraSmoothValue = 14f;
    private const float MaxCameraSmoothValue = 14f;
    private const float MinCameraSmoothValue = 24f;

    /// <summary>
    /// Raised by SetContextEnabled with the new mode, so it fires from both Save and
    /// LoadAndApplySettings.
    /// </summary>
    public Action<bool> OnContextControlChange;
    /// <summary>
    /// Replaced on every Show and invoked by Hide before the menu deactivates; calling Show without
    /// an argument clears it.
    /// </summary>
    public Action OnClose;

    public SettingsTab[] settingsTabs;
    /// <summary>
    /// Index into settingsTabs of the tab last shown by ShowTab; joystick paging in Update steps
    /// from it.
    /// </summary>
    private int currentTab;

    [SerializeField] private Slider mouseSlider = null;
    [SerializeField] private Slider textSpeedSlider = null;
    [SerializeField] private Slider fovSlider = null;
    [SerializeField] private Slider cameraSmoothSlider = null;
    [SerializeField] private Text fovText = null;

    [SerializeField] private Toggle hintorialToggle = null;
    [SerializeField] private Toggle contextControlToggle = null;
    [SerializeField] private Toggle invertXAxis = null;
    [SerializeField] private Toggle invertYAxis = null;

    [SerializeField] private Text mouseValueText = null;
    [SerializeField] private Text textSpeedValueText = null;
    [SerializeField] private Text soundsValueText = null;
    [SerializeField] private Text musicValueText = null;
    [SerializeField] private Text ambientValueText = null;
    [SerializeField] private Text cameraSmoothValueText = null;

    [SerializeField] private Button restoreHintorialButton = null;
    [SerializeField] private Button restoreNotesButton = null;

    [SerializeField] private Dropdown languageDropdown = null;

    [SerializeField] private GUIAudioSettings audioSettings = null;

    [SerializeField] private GUIOptionsRadioInternet radioStations = null;
    [SerializeField] private GUIOptionsOwnMusic mp3Music = null;

    [SerializeField] private GUISettingsArrows joystickSwitcher = null;

    [SerializeField] private GUISettingsArrows vSyncSwitcher = null;
    [SerializeField] private GUISettingsArrows vibrationSwitcher = null;

    /// <summary>
    /// Set once by TryInitListeners so listeners and switcher setup are not added twice across
    /// InitSettings and repeated Show calls.
    /// </summary>
    private bool listenersInitialized = false;

    /// <summary>
    /// Found by InitSettings among children, inactive ones included; Show, Hide and Save use it, so
    /// InitSettings must run before any of them.
    /// </summary>
    private GUISettingsVideo _videoSettings;

    public bool IsActive
    {
        get { return gameObject.activeSelf; }
    }

    private void Update()
    {
        // Cancel and RightClick are polled for both input kinds here and again for the joystick
        // below; returning after Hide keeps it to one call per frame.
        if (JoyfulInput.GetButtonDown("Cancel", InputLibraryType.BOTH)
            || JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
        {
            Hide();
            return;
        }

        if (JoyfulInput.GetButtonDown("ScrollDown", InputLibraryType.JOYSTICK))
        {
            // Paging wraps over three tabs: from tab 2, ScrollDown gives 0, and from tab 0,
            // ScrollUp gives 2. ShowTab clamps any index past the array.
            ShowTab((currentTab + 1) % 3);
        }
        else if (JoyfulInput.GetButtonDown("ScrollUp", InputLibraryType.JOYSTICK))
        {
            ShowTab(currentTab == 0 ? 2 : currentTab - 1);
        }

        if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
        {
            Save();
        }
        else if (JoyfulInput.GetButtonDown("Cancel", InputLibraryType.JOYSTICK)
                 || JoyfulInput.GetButtonDown("RightClick", InputLibraryType.JOYSTICK))
        {
            Hide();
        }

        var axis = JoyfulInput.GetAxis("Horizontal", InputLibraryType.JOYSTICK);
        // Outside joystick control, if selection has left the menu, each frame pulls it back to
        // the current tab's default control.
        if (!JoyfulInput.IsJoystickControl && !GUIGenericWindow.SelectedObjectIsAChildOf<GUISettings>())
        {
            GUIKitchen.Me.eventSystem.SetSelectedGameObject(settingsTabs[currentTab].objectToSelect);
        }

        // A held horizontal axis moves the selected slider by axis times frame time, so full
        // deflection changes the value by 1 per second, which is the whole 0..1 camera smoothing
        // range.
        if (axis != 0 && GUIKitchen.Me.eventSystem.currentSelectedGameObject != null)
        {
            var slider = GUIKitchen.Me.eventSystem.currentSelectedGameObject.GetComponent<Slider>();
            if (slider != null)
            {
                slider.value += axis * Time.deltaTime;
            }
        }
    }

    public void InitSettings()
    {
        // The true argument also searches inactive children, so the video panel is found even
        // while its tab is hidden.
        _videoSettings = GetComponentInChildren<GUISettingsVideo>(true);

        TryInitListeners();

        ReadSettings();
    }

    /// <summary>
    /// Returns false if setup was already done and true when it wired everything in this call.
    /// </summary>
    private bool TryInitListeners()
    {
        if (listenersInitialized)
        {
            return false;
        }

        joystickSwitcher.Init();

        vSyncSwitcher.Init();

        vibrationSwitcher.Init();

        mouseSlider.onValueChanged.AddListener(SetMouseSensitivityText);
        textSpeedSlider.onValueChanged.AddListener(SetTextSpeedText);
        cameraSmoothSlider.onValueChanged.AddListener(SetCameraSmoothValueText);

        // The range is set before the value so the stored FOV is not clamped into the slider's
        // previous range.
        fovSlider.minValue = Constants.MinFov;
        fovSlider.maxValue = Constants.MaxFov;

        fovSlider.onValueChanged.AddListener(ChangeFOV);
        fovSlider.value = Constants.GetCameraFov();
        // Called directly because assigning an unchanged value raises no change event; it also
        // writes the FOV key through SetFov.
        ChangeFOV(fovSlider.value);

        audioSettings.Init();

        listenersInitialized = true;
        return true;
    }

    /// <summary>
    /// Assigning a different slider value raises its change event, which refreshes the value label.
    /// Unsaved edits from an earlier opening are overwritten here.
    /// </summary>
    private void ReadSettings()
    {
        mouseSlider.value = PlayerPrefs.GetFloat("mouseSens", 1f);
        textSpeedSlider.value = PlayerPrefs.GetFloat("textSpeed", 1f);

        // Turns the stored smoothing speed back into a 0..1 slider position.
        cameraSmoothSlider.value = GetCameraSmoothValue();

        hintorialToggle.isOn = PlayerPrefs.GetInt("hintorialOn", 1) > 0;
        // The default here is 1 (on), matching LoadAndApplySettings, so with no saved key the
        // toggle and the applied mode agree.
        contextControlToggle.isOn = GetContextEnabled();
        invertXAxis.isOn = GetInvertAxisX();
        invertYAxis.isOn = GetInvertAxisY();

        // Moves the joystick switcher and also applies the stored input library.
        SetJoystickType();

        // GetVSync both returns the stored count and applies it to QualitySettings.
        vSyncSwitcher.value = GetVSync();
        // Sets the vibration switcher and applies the force feedback lock from the stored value.
        GetVibrationValue();

        audioSettings.ReadSettings();
    }

    /// <summary>
    /// Each setter writes its preference key and applies the value at once; video changes go
    /// through the video panel's own apply.
    /// </summary>
    public void Save()
    {
        SetMouseSensitivity(mouseSlider.value);
        SetCameraSmooth(cameraSmoothSlider.value);
        SetTextSpeed(textSpeedSlider.value);
        SaveJoystickType(joystickSwitcher.value);
        SetVibrationEnabled(vibrationSwitcher.value);
        SetHintorialEnabled(hintorialToggle.isOn);
        SetContextEnabled(contextControlToggle.isOn);
        SetInvertXAxis(invertXAxis.isOn);
        SetInvertYAxis(invertYAxis.isOn);

        SetVSync(vSyncSwitcher.value);
        ChangeFOV(fovSlider.value);

        radioStations.Save();
        mp3Music.LoadMusic();

        audioSettings.Save();

        _videoSettings.ApplyUIValues();
    }

    /// <summary>
    /// Applies stored values without reading the menu's controls, except that SetJoystickType also
    /// moves the joystick switcher. Camera smoothing, FOV and vertical sync are not applied here.
    /// </summary>
    public void LoadAndApplySettings()
    {
        SetMouseSensitivity(PlayerPrefs.GetFloat("mouseSens", 1f));
        SetTextSpeed(PlayerPrefs.GetFloat("textSpeed", 1f));
        // Defaults of 1 mean hints and context mode start enabled when no key exists, while axis
        // inversion defaults to off.
        SetHintorialEnabled(PlayerPrefs.GetInt("hintorialOn", 1) == 1);
        SetContextEnabled(PlayerPrefs.GetInt("contextOn", 1) == 1);
        SetInvertXAxis(PlayerPrefs.GetInt("invertXAxis", 0) == 1);
        SetInvertYAxis(PlayerPrefs.GetInt("invertYAxis", 0) == 1);

        audioSettings.LoadAndApplySettings();

        SetJoystickType();
    }

    public void Show(Action onClose = null)
    {
        gameObject.SetActive(true);
        _videoSettings.ToggleChangedSettings(false);
        TryInitListeners();
        // Reloads the controls from preferences on every opening, so closing without Save drops
        // any edits.
        ReadSettings();
        ShowTab(0);
        // Runs on each opening because whether a game is in progress can change between openings.
        HandleNotesButtonHiding();

        LanleTix.Singleton<KitchenInput>.Me.ForceSetCursor(false, true);
        OnClose = onClose;
    }

    /// <summary>
    /// Shows the restore notes button only during a game. It then rewires explicit navigation so
    /// that moving down from the restore hints button, or up from the language dropdown, skips the
    /// button when it is hidden.
    /// </summary>
    private void HandleNotesButtonHiding()
    {
        restoreNotesButton.gameObject.SetActive(GameManager.DuringGame);
        var intReBut = restoreHintorialButton.navigation;
        intReBut.selectOnDown = restoreNotesButton.gameObject.activeSelf ? (Selectable) restoreNotesButton : languageDropdown;
        restoreHintorialButton.navigation = intReBut;

        var langNav = languageDropdown.navigation;
        langNav.selectOnUp = restoreNotesButton.gameObject.activeSelf ? restoreNotesButton : restoreHintorialButton;
        languageDropdown.navigation = langNav;
    }

    public void Hide()
    {
        // An open language list is closed instead, so the first Cancel press closes the list and
        // the next one closes the menu.
        if (IsLangDropdownOpen())
        {
            return;
        }

        if (OnClose != null)
        {
            OnClose();
        }

        // Resets the video controls to the active quality preset so unapplied video edits are not
        // carried into the next opening.
        _videoSettings.SetUIValuesFromPreset(QualityManager.CurrentQualityPreset);
        gameObject.SetActive(false);
    }

    public void SetMouseSensitivity(float vol)
    {
        PlayerPrefs.SetFloat("mouseSens", vol);
        // The preference is written even when GUIKitchen.Me is missing; only the live input value
        // is skipped.
        if (GUIKitchen.Me)
        {
            LanleTix.Singleton<KitchenInput>.Me.mouseSensitivity = vol;
        }
    }

    public void SetCameraSmooth(float value)
    {
        // Lerp from 24 to 14: slider 0 gives 24, 0.5 gives 19 and 1 gives 14.
        var smoothSpeed = Mathf.Lerp(MinCameraSmoothValue, DefaultCameraSmoothValue, value);
        PlayerPrefs.SetFloat(CameraSmoothPrefs, smoothSpeed);
        Player.Me.SetCameraSmooth(smoothSpeed);
    }

    public void SetTextSpeed(float speed)
    {
        PlayerPrefs.SetFloat("textSpeed", speed);
        Intercom.TextSpeed = speed;
    }

    private void ChangeFOV(float value)
    {
        fovText.text = value.ToString();
        SetFov(value);
    }

    private void SetFov(float value)
    {
        PlayerPrefs.SetFloat(Constants.fovPrefsName, value);
        FpsCamera.Me.ChangeCamerasFOV(value, 0);
    }

    public void SetMouseSensitivityText(float value)
    {
        // Only the label is changed: values above 1 are shown squared, so 2 reads "4.00" while 0.5
        // reads "0.50". The stored sensitivity stays unsquared.
        if (value > 1f)
        {
            value *= value;
        }

        mouseValueText.text = value.ToString("F2");
    }

    public void SetTextSpeedText(float value)
    {
        textSpeedValueText.text = value.ToString("F2");
    }

    public void SetCameraSmoothValueText(float value)
    {
        cameraSmoothValueText.text = value.ToString("F2");
    }

    private void SetHintorialEnabled(bool enabled)
    {
        PlayerPrefs.SetInt("hintorialOn", enabled ? 1 : 0);
        LanleTix.Singleton<Hintorial>.Me.raisingEnabled = enabled;
    }

    private void SetContextEnabled(bool enabled)
    {
        PlayerPrefs.SetInt("contextOn", enabled ? 1 : 0);
        LanleTix.Singleton<ContextStrategyController>.Me.IsContextControllMode = enabled;
        if (OnContextControlChange != null)
        {
            OnContextControlChange(enabled);
        }
    }

    private void SetInvertXAxis(bool isEnabled)
    {
        PlayerPrefs.SetInt("invertXAxis", isEnabled ? 1 : 0);
        JoyfulInput.SetInvertXAxis(isEnabled);
    }

    private void SetInvertYAxis(bool isEnabled)
    {
        PlayerPrefs.SetInt("invertYAxis", isEnabled ? 1 : 0);
        JoyfulInput.SetInvertYAxis(isEnabled);
    }

    private void SaveJoystickType(int value)
    {
        PlayerPrefs.SetInt("inputLibrary", value);
        var newJoystickType = (JoystickType) value;
        // GAMEPAD limits detection to XInput, and every other type detects with both libraries.
        JoyfulInput.DetectMode = newJoystickType == JoystickType.GAMEPAD
            ? DetectInputLibrary.XInput_Only
            : DetectInputLibrary.Both;
        // AUTO keeps the current library; any other value is cast straight to InputLibrary, so
        // JoystickType and InputLibrary must share numbering.
        JoyfulInput.Library = newJoystickType == JoystickType.AUTO ? JoyfulInput.Library : (InputLibrary) value;

        // The joystick change notice is delayed by one frame, until after the library switch.
        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(
            () => { LanleTix.Singleton<KitchenInput>.Me.OnJoystickChange(JoyfulInput.Library); }
            );
    }

    private void SetVibrationEnabled(int value)
    {
        PlayerPrefs.SetInt("vibration", value);
        // A value of 0 locks force feedback; GetVibrationValue defaults to 0, so vibration starts
        // locked when no key exists.
        LanleTix.Singleton<KitchenInput>.Me.IsForceFeedbackLocked = value == 0;
    }

    private bool GetContextEnabled()
    {
        return PlayerPrefs.GetInt("contextOn", 1) > 0;
    }

    private bool GetInvertAxisX()
    {
        return PlayerPrefs.GetInt("invertXAxis", 0) > 0;
    }

    private bool GetInvertAxisY()
    {
        return PlayerPrefs.GetInt("invertYAxis", 0) > 0;
    }

    private float GetCameraSmoothValue()
    {
        float currentSmooth = PlayerPrefs.GetFloat(CameraSmoothPrefs, DefaultCameraSmoothValue);
        // InverseLerp clamps to 0..1, so the default of 14 gives slider 1 and a stored 19 gives
        // 0.5.
        return Mathf.InverseLerp(MinCameraSmoothValue, DefaultCameraSmoothValue, currentSmooth);
    }

    /// <summary>
    /// Does the same as SaveJoystickType, but reads the type from preferences (default 0) and moves
    /// the joystick switcher to match.
    /// </summary>
    private void SetJoystickType()
    {
        int value = PlayerPrefs.GetInt("inputLibrary", 0);
        var newJoystickType = (JoystickType) value;
        joystickSwitcher.value = value;
        JoyfulInput.DetectMode = newJoystickType == JoystickType.GAMEPAD
            ? DetectInputLibrary.XInput_Only
            : DetectInputLibrary.Both;
        JoyfulInput.Library = newJoystickType == JoystickType.AUTO ? JoyfulInput.Library : (InputLibrary) value;

        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(
            () => { LanleTix.Singleton<KitchenInput>.Me.OnJoystickChange(JoyfulInput.Library); }
            );
    }

    private void GetVibrationValue()
    {
        vibrationSwitcher.value = PlayerPrefs.GetInt("vibration", 0);
        LanleTix.Singleton<KitchenInput>.Me.IsForceFeedbackLocked = (vibrationSwitcher.value == 0);
    }

    private void SetVSync(int value)
    {
        QualitySettings.vSyncCount = value;
        PlayerPrefs.SetInt(VSyncPlayerPrefs, value);
    }

    private int GetVSync()
    {
        // This is an assignment expression: the stored count is applied to QualitySettings and
        // also returned.
        return QualitySettings.vSyncCount = PlayerPrefs.GetInt(VSyncPlayerPrefs, 0);
    }

    public void RestoreNotes()
    {
        GUITrickNote.ShowAll();
    }

    public void RestoreHintorial()
    {
        LanleTix.Singleton<Hintorial>.Me.ResetAll();
    }

    /// <summary>
    /// Clamps the index into settingsTabs; with an empty array the clamp gives -1 and nothing
    /// changes.
    /// </summary>
    public void ShowTab(int index)
    {
        if (IsLangDropdownOpen())
        {
            return;
        }

        if (index < 0)
        {
            index = 0;
        }

        if (index >= settingsTabs.Length)
        {
            index = settingsTabs.Length - 1;
        }

        if (index < 0)
        {
            return;
        }

        // Only the chosen tab's switcher is set selected and its content shown; the others are
        // deselected and hidden. Selection then moves to the chosen tab's default control.
        currentTab = index;
        for (int i = 0; i < settingsTabs.Length; i++)
        {
            settingsTabs[i].switcherToEnable.SetSelected(i == index);
            settingsTabs[i].content.SetActive(i == index);
            if (i == index)
            {
                GUIKitchen.Me.eventSystem.SetSelectedGameObject(settingsTabs[i].objectToSelect);
            }
        }
    }

    /// <summary>
    /// GetComponentsInChildren skips inactive objects, so toggles are found only while the
    /// dropdown's option list is shown. Finding any closes the list and returns true.
    /// </summary>
    private bool IsLangDropdownOpen()
    {
        if (languageDropdown.GetComponentsInChildren<Toggle>().Length > 0)
        {
            languageDropdown.Hide();
            return true;
        }

        return false;
    }

    /// <summary>
    /// One entry per tab: the header switcher to highlight, the content root to show and the
    /// control to select.
    /// </summary>
    [Serializable]
    public class SettingsTab
    {
        public SelectedDeselectedSpriteSwitcher switcherToEnable;
        public GameObject content;
        public GameObject objectToSelect;
    }
}
