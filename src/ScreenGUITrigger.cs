/*
 * Stand that opens the screen GUI on click when the player holds nothing. While locked, it fits
 * the screen camera, disables its own collider and shows helper objects. Unlock undoes these,
 * resumes the time scale and unlocks the intercom.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenGUITrigger : Stand
{
    [SerializeField] private ScreenGUI screen;
    public List<GameObject> objectsEnabledWhenLocked = new List<GameObject>();

    /// <summary>
    /// Opening is refused during checkout or the next-day transition.
    /// </summary>
    private bool CanBeOpened => !CheckoutStand.Me.DuringCheckout && !GameManager.Me.DuringNextDayCoroutine;
    
    public override void OnLeftClick()
    {
        if (!CanBeOpened) return;
        
        base.OnLeftClick();
        // The base click runs even when the player's hands are full; only opening the screen needs
        // empty hands.
        if (Player.Me.ActiveMovable == null && Player.Me.ActiveTool == null)
        {
            screen.Locked = false;
            screen.Show();
        }
    }

    public override void Lock(OnMoveEndCallback onLockEnd = null, float time = 0.30f)
    {
        // The collider is turned off so the stand can't be clicked while locked, and Unlock turns
        // it back on.
        GetComponent<Collider>().enabled = false;
        
        screen.MatchCameraPositionToAspectRatio();
        if (JoyfulInput.IsJoystickControl)
        {
            screen.virtualCursor.ShowAtCenter();
        }

        base.Lock(time, onLockEnd);
        foreach (GameObject go in objectsEnabledWhenLocked)
        {
            go.SetActive(true);
        }
    }

    public void Unlock(bool atStart)
    {
        GameManager.Me.UnPauseTimeScale();
        GUIKitchen.Me.intercom.Locked = false;
        GetComponent<Collider>().enabled = true;
        screen.virtualCursor.Hide();

        foreach (GameObject go in objectsEnabledWhenLocked)
        {
            go.SetActive(false);
        }

        // Player.Lock is skipped when unlocking at start.
        if (!atStart)
        {
            Player.Me.Lock(0.3f);
        }
    }

    private void enableEffects()
    {
        FpsCamera.SetAllEffectsEnabled(true);
    }

    private void disableEffects()
    {
        FpsCamera.SetAllEffectsEnabled(false);
    }
}
