/*
 * Keeps the field of view of the world camera and the UI camera in step, read from PlayerPrefs and
 * either set at once or tweened with DOTween. It also exposes the awakened instance statically so
 * post-processing can be switched from anywhere.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.PostProcessing;

public class FpsCamera : MonoBehaviour
{
    public Camera normalCamera;
    public Camera uiCamera;

    public PostProcessingBehaviour PostProcessSettings;

    /// <summary>
    /// Set in Awake. If several instances exist, the last one to wake replaces the earlier ones.
    /// </summary>
    public static FpsCamera Me { get; private set; }

    private void RefreshCameraFOV(float time)
    {
        var val = PlayerPrefs.GetFloat(Constants.fovPrefsName, Constants.fovDefaultValue);
        ChangeCamerasFOV(val, time);
    }

    public float GetFOV() => normalCamera.fieldOfView;

    public void ChangeCamerasFOV(float newFOV, float time = 0)
    {
        // A zero duration assigns the value directly. Any other duration starts two tweens of
        // equal length, so both cameras reach newFOV together.
        if (time != 0)
        {
            DOTween.To(() => uiCamera.fieldOfView,
                x => uiCamera.fieldOfView = x,
                newFOV, time);
            DOTween.To(() => normalCamera.fieldOfView,
                x => normalCamera.fieldOfView = x,
                newFOV, time);
        }
        else
        {
            uiCamera.fieldOfView = newFOV;
            normalCamera.fieldOfView = newFOV;
        }
    }

    public void ChangeUICameraFOV(float newFOV)
    {
        uiCamera.fieldOfView = newFOV;
    }

    public void SetCameraActive(bool active)
    {
        uiCamera.enabled = active;
        // Enabling or disabling the UI camera also snaps both cameras back to the saved FOV with
        // no tween.
        ChangeCamerasFOV(PlayerPrefs.GetFloat(Constants.fovPrefsName, Constants.fovDefaultValue));
    }

    private void Awake()
    {
        Me = this;
        PostProcessSettings.profile.depthOfField.enabled = false;
    }

    /// <summary>
    /// Sets all effects enabled/Disabled, returns false if main camera instance is not available
    /// </summary>
    /// <param name="enabled">Setting</param>
    /// <returns>true/false</returns> 
    public static bool SetAllEffectsEnabled(bool enabled)
    {
        // Me is null before any instance has woken, and Unity's bool conversion also treats a
        // destroyed instance as false, so either case returns false.
        if (Me)
        {
            Me.PostProcessSettings.enabled = enabled;
            return true;
        }

        return false;
    }
}
