/*
 * Wraps Unity's legacy Input so that each logical button or axis is read from up to three virtual
 * input names: the plain name for keyboard and mouse, the name plus " X" for Xbox-style pads, and
 * the name plus " Direct" for PlayStation pads. The public GetButton and GetAxis methods pass a
 * Unity reader to GetBoolInput or GetFloatInput, which pick one source. Unless DetectMode is
 * MANUAL, they also switch the shared Library to KEYBOARD or to the pad library chosen by
 * DetectJoystick and raise InvokeJoystickChange on the KitchenInput singleton. Mouse inversion
 * flags apply only to values a caller passes through ProcessAxis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class JoyfulInput
{
    public const string Horizontal = "Horizontal";
    public const string Vertical = "Vertical";
    public const string LeftClick = "LeftClick";
    public const string RightClick = "RightClick";
    public const string AltClick = "AltClick";
    public const string Trash = "Trash";
    public const string MouseX = "Mouse X";
    public const string MouseY = "Mouse Y";
    public const string MouseScrollWheel = "Mouse ScrollWheel";
    public const string ScrollUp = "ScrollUp";
    public const string ScrollDown = "ScrollDown";
    public const string Submit = "Submit";
    public const string Cancel = "Cancel";
    public const string Shift = "Shift";
    public const string DPadX = "DPadX";
    public const string DPadY = "DPadY";
    public const string Throw = "Throw";
    public const string Duck = "Duck";
    public const string RightTrigger = "RightTrigger";
    public const string LeftTrigger = "LeftTrigger";
    public const string PhotoMode = "PhotoMode";
    public const string Gravity = "Gravity";
    public const string Sort = "Sort";
    public const string ScreenShot = "Screenshot";
    public const string Run = "Run";
    /// <summary>
    /// PCRegex is not a key of Regexs, so detection never selects it; IsMatch gives it a special
    /// meaning when no named controller is present.
    /// </summary>
    public const string PCRegex = "pc";
    public const string XONERegex = "xbox one";
    public const string X360Regex = "xbox 360|catz";
    public const string PS4Regex = "wireless|playstation";

    /// <summary>
    /// Keys are regex patterns tested against lowercased controller names, in the dictionary's
    /// enumeration order, and the first match wins. For example, "wireless controller" matches
    /// PS4Regex, and "xbox 360 pad" matches X360Regex.
    /// </summary>
    public static Dictionary<string, InputLibrary> Regexs = new Dictionary<string, InputLibrary>
    {
        { XONERegex, InputLibrary.XONE }, { X360Regex, InputLibrary.X360 }, { PS4Regex, InputLibrary.PS4 }
    };

    private static InputLibrary _library;

    public static InputLibrary Library
    {
        get => _library;
        // LastLibrary takes the old value on every assignment, even an unchanged one. Two
        // consecutive sets to PS4 therefore leave LastLibrary equal to Library.
        set
        {
            LastLibrary = _library;
            _library = value;
        }
    }

    public static bool IsJoystickControl => Library != InputLibrary.KEYBOARD;

    public static InputLibrary LastLibrary { get; private set; }

    public static DetectInputLibrary DetectMode { get; set; }

    public static bool InvertXAxis { get; set; }
    public static bool InvertYAxis { get; set; }

    /// <summary>
    /// The type argument limits which names are read: JOYSTICK skips the plain name, and KEYBOARD
    /// skips both pad names. A keyboard press takes priority over a pad. A pad press counts only
    /// through the variant that matches Library after detection, so if Library stays KEYBOARD
    /// because no pattern matched, the result is false.
    /// </summary>
    private static bool GetBoolInput(Func<string, bool> func, string button, InputLibraryType type)
    {
        var result = false;

        var isKeyboardButton = false;
        if (type != InputLibraryType.JOYSTICK) isKeyboardButton = func(button);

        var isJoystickXONE = false;
        var isJoystickPS4 = false;
        if (type != InputLibraryType.KEYBOARD)
        {
            isJoystickXONE = func(button + " X");
            isJoystickPS4 = func(button + " Direct");
        }

        if (isKeyboardButton && type != InputLibraryType.JOYSTICK)
        {
            result = isKeyboardButton;
            // In MANUAL mode the reading is still returned, but Library is not touched. Otherwise
            // the change event is raised on every keyboard press, not only when the library
            // actually switches.
            if (DetectMode != DetectInputLibrary.MANUAL)
            {
                Library = InputLibrary.KEYBOARD;
                LanleTix.Singleton<KitchenInput>.Me.InvokeJoystickChange();
            }
        }
        else if (isJoystickXONE || isJoystickPS4)
        {
            if (type != InputLibraryType.KEYBOARD)
            {
                DetectJoystick();
                if (Library == InputLibrary.XONE || Library == InputLibrary.X360)
                    result = isJoystickXONE;
                else if (Library == InputLibrary.PS4) result = isJoystickPS4;
            }
        }

        return result;
    }

    private static float GetFloatInput(Func<string, float> func, string axis, InputLibraryType type)
    {
        var keyboard = 0f;
        var joystickXONE = 0f;
        var joystickPS4 = 0f;

        if (type != InputLibraryType.JOYSTICK) keyboard = func(axis);

        if (type != InputLibraryType.KEYBOARD)
        {
            var direct = func(axis + " Direct");
            joystickXONE = func(axis + " X");
            // Only the two trigger axes are clamped on the PlayStation path: a Direct reading of
            // -1 becomes 0, and 0.5 stays 0.5. Other axes pass through unchanged.
            joystickPS4 = axis == LeftTrigger || axis == RightTrigger ? Mathf.Clamp01(direct) : direct;
        }

        float value = 0;
        // Approximately treats values indistinguishable from zero as no input. A nonzero keyboard
        // value wins over both pad values.
        if (!Mathf.Approximately(keyboard, 0) && type != InputLibraryType.JOYSTICK)
        {
            value = keyboard;
            if (DetectMode != DetectInputLibrary.MANUAL)
            {
                Library = InputLibrary.KEYBOARD;
                LanleTix.Singleton<KitchenInput>.Me.InvokeJoystickChange();
            }
        }
        else if (!Mathf.Approximately(joystickXONE, 0) || !Mathf.Approximately(joystickPS4, 0))
        {
            if (type != InputLibraryType.KEYBOARD)
            {
                DetectJoystick();
                if (Library == InputLibrary.XONE || Library == InputLibrary.X360)
                    value = joystickXONE;
                else if (Library == InputLibrary.PS4) value = joystickPS4;
            }
        }

        return value;
    }

    /// <summary>
    /// Only Mouse X and Mouse Y are negated, and only by exact name. For example, 0.3 on Mouse Y
    /// with InvertYAxis set comes back as -0.3; any other axis name returns its value untouched.
    /// </summary>
    public static float ProcessAxis(float axisValue, string axisName)
    {
        if (string.Equals(axisName, MouseX) && InvertXAxis) axisValue = -axisValue;

        if (string.Equals(axisName, MouseY) && InvertYAxis) axisValue = -axisValue;

        return axisValue;
    }

    public static void SetInvertXAxis(bool isInversed)
    {
        InvertXAxis = isInversed;
    }

    public static void SetInvertYAxis(bool isInversed)
    {
        InvertYAxis = isInversed;
    }

    private static void DetectJoystick()
    {
        // A library chosen by hand (MANUAL) is kept; otherwise the pad's name picks it.
        if (DetectMode != DetectInputLibrary.MANUAL)
        {
            var lastConnectedDeviceName = LanleTix.Singleton<KitchenInput>.Me.LastConnectedControllerName;
            // When a last connected controller name is known, only that name is tested. Otherwise
            // IsMatch scans every joystick name Unity reports.
            if (!string.IsNullOrEmpty(lastConnectedDeviceName))
            {
                foreach (var regexValue in Regexs)
                    if (Regex.IsMatch(lastConnectedDeviceName.ToLower(), regexValue.Key))
                    {
                        Library = regexValue.Value;
                        break;
                    }
            }
            else
            {
                foreach (var regexValue in Regexs)
                    if (IsMatch(regexValue.Key))
                    {
                        Library = regexValue.Value;
                        break;
                    }
            }

            // This is raised on every detection, even when no pattern matched and the library is
            // unchanged.
            LanleTix.Singleton<KitchenInput>.Me.InvokeJoystickChange();
        }
    }

    public static bool GetButton(string buttonName, InputLibraryType type = InputLibraryType.BOTH)
    {
        return GetBoolInput(Input.GetButton, buttonName, type);
    }

    public static bool GetButtonDown(string buttonName, InputLibraryType type = InputLibraryType.BOTH)
    {
        return GetBoolInput(Input.GetButtonDown, buttonName, type);
    }

    public static bool GetButtonUp(string buttonName, InputLibraryType type = InputLibraryType.BOTH)
    {
        return GetBoolInput(Input.GetButtonUp, buttonName, type);
    }

    public static float GetAxis(string axisName, InputLibraryType type = InputLibraryType.BOTH)
    {
        return GetFloatInput(Input.GetAxis, axisName, type);
    }

    public static float GetAxisRaw(string axisName, InputLibraryType type = InputLibraryType.BOTH)
    {
        return GetFloatInput(Input.GetAxisRaw, axisName, type);
    }

    public static bool IsMatch(string regex)
    {
        var joystickNames = Input.GetJoystickNames();
        // Empty names are dropped and duplicates removed, so the check below sees only named
        // controllers.
        var controllerNames = joystickNames.Where(value => !string.IsNullOrEmpty(value)).Distinct().ToList();

        // "pc" matches only when no named controller exists. With controllers present, it is
        // tested as an ordinary pattern against their names.
        if (!controllerNames.Any() && regex == PCRegex) return true;

        foreach (var controllerName in controllerNames)
            if (Regex.IsMatch(controllerName.ToLower(), regex))
                return true;

        return false;
    }

    /// <summary>
    /// This is true only when the most recent Library assignment changed the value, because the
    /// setter overwrites LastLibrary each time.
    /// </summary>
    public static bool IsLibraryChanged()
    {
        return Library != LastLibrary;
    }
}
