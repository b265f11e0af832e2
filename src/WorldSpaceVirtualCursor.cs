using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cursor drawn on a canvas of a given resolution (a world-space screen such as the tablet, or
/// the screen itself), moved by the mouse or the pad while the player's view is locked.
/// </summary>
public class WorldSpaceVirtualCursor : GUIVirtualCursor
{
    /// <summary>
    /// Canvas units moved per unit of mouse axis.
    /// </summary>
    [SerializeField]
    private float mouseSpeed = 20f;

    /// <summary>
    /// Canvas units per second at full pad tilt.
    /// </summary>
    [SerializeField]
    private float padSpeed = 1000f;

    /// <summary>
    /// Size of the canvas the cursor moves on, e.g. 800x540 for the tablet.
    /// </summary>
    private Vector2 Resolution
    {
        get { return resolutionGetter != null ? resolutionGetter() : new Vector2(Screen.width, Screen.height); }
    }

    /// <summary>
    /// The cursor stays still while lockCondition returns true.
    /// </summary>
    public void Init(GraphicRaycaster raycaster, Func<Vector2> resolutionGetter, Func<bool> lockCondition = null)
    {
        base.Init(raycaster, lockCondition);
        this.resolutionGetter = resolutionGetter;
    }

    /// <summary>
    /// Puts the cursor in the middle of its canvas (anchored at the top left, y pointing down).
    /// </summary>
    public void ResetToCenter()
    {
        if (rekt == null)
        {
            rekt = GetComponent<RectTransform>();
        }
        Vector2 resolution = Resolution;
        rekt.anchoredPosition = new Vector2(resolution.x / 2f, -resolution.y / 2f);
    }

    public override void ShowAtCenter()
    {
        Show();
        ResetToCenter();
    }

    /// <summary>
    /// On a world-space canvas the screen point is where the camera sees the cursor.
    /// </summary>
    public override Vector2 GetPositionOnScreen()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return transform.position;
        }
        return camera.WorldToScreenPoint(transform.position);
    }

    protected override void Update()
    {
        if (rekt == null || (lockCondition != null && lockCondition()))
        {
            return;
        }

        Vector2 delta;
        if (JoyfulInput.IsJoystickControl)
        {
            delta = new Vector2(JoyfulInput.GetAxis("Horizontal", InputLibraryType.JOYSTICK), JoyfulInput.GetAxis("Vertical", InputLibraryType.JOYSTICK)) * padSpeed * Time.unscaledDeltaTime;
        }
        else
        {
            delta = new Vector2(JoyfulInput.GetAxis("Mouse X", InputLibraryType.KEYBOARD), JoyfulInput.GetAxis("Mouse Y", InputLibraryType.KEYBOARD)) * mouseSpeed;
        }

        Vector2 resolution = Resolution;
        Vector2 position = rekt.anchoredPosition + delta;
        position.x = Mathf.Clamp(position.x, 0f, resolution.x);
        position.y = Mathf.Clamp(position.y, -resolution.y, 0f);
        rekt.anchoredPosition = position;

        if (pointer != null)
        {
            pointer.Update(GetPositionOnScreen());
        }
    }
}
