/*
 * Arrow switcher control that picks one of textValues by index, shows its label and a row of bars
 * with the chosen bar highlighted, and steps left or right by buttons or held horizontal input.
 * Init wires the arrow buttons and builds one bar per text value. The value setter clamps to the
 * list and refreshes the label, bars and end blockers through UpdateValue. Update restyles the
 * control by selection state and turns axis input into steps that repeat every half second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GUISettingsArrows : Selectable
{
    /// <summary>
    /// Seconds of unscaled time a held axis must last before it steps again.
    /// </summary>
    public const float joystickResetTime = 0.5f;

    public string[] textValues;

    public event Action OnPadRight;
    public event Action OnPadLeft;

    /// <summary>
    /// When set, labels are shown exactly as written instead of being looked up through
    /// Localization.
    /// </summary>
    public bool AvaiableResolutions;

    public GUISettingsStylesheet stylesheet;

    [SerializeField] private Transform barsParent;
    [SerializeField] private Text valueText;
    [SerializeField] private Image backgroundImage;

    [SerializeField] private Button leftButton;
    [SerializeField] private Button rightButton;
    [SerializeField] private GameObject leftButtonBlocker;
    [SerializeField] private GameObject rightButtonBlocker;

    private List<Image> bars = new List<Image>();
    private int _currentValue;
    private bool initialized;

    /// <summary>
    /// Unscaled seconds the axis has been held since the last step; at 0, the next nonzero input
    /// steps at once.
    /// </summary>
    private float deviation;


    public int value
    {
        get { return _currentValue; }
        set
        {
            // Only a changed value is clamped and redrawn; with three labels, setting 5 stores 2
            // and setting -1 stores 0.
            if (value != _currentValue)
            {
                _currentValue = value;
                if (_currentValue >= textValues.Length)
                {
                    _currentValue = textValues.Length - 1;
                }

                if (_currentValue < 0)
                {
                    _currentValue = 0;
                }

                UpdateValue();
            }
        }
    }

    /// <summary>
    /// Highest valid index, one less than the number of labels.
    /// </summary>
    public int lastValue
    {
        get { return textValues.Length - 1; }
    }

    /// <summary>
    /// Bars are built from textValues here, so later changes to textValues do not change the bar
    /// count.
    /// </summary>
    public void Init()
    {
        if (initialized)
        {
            return;
        }

        leftButton.onClick.AddListener(Left);
        rightButton.onClick.AddListener(Right);

        // Removes any bar objects already under barsParent before building new ones.
        ClearBars();
        InitBars();
        UpdateValue();

        initialized = true;
    }

    public void Left()
    {
        value--;
    }

    public void Right()
    {
        value++;
    }

    private void InitBars()
    {
        for (int i = 0; i < textValues.Length; i++)
        {
            Image bar = Instantiate(stylesheet.barImage);
            bar.transform.SetParent(barsParent, false);
            bars.Add(bar);
        }
    }

    public void AddListenerToButtons(UnityEngine.Events.UnityAction action)
    {
        leftButton.onClick.AddListener(action);
        rightButton.onClick.AddListener(action);
    }

    public void UpdateValue()
    {
        if (AvaiableResolutions)
        {
            if (textValues.Length > value)
            {
                valueText.text = textValues[value];
            }
        }
        else
        {
            valueText.text = Localization.Get(textValues[value]);
        }

        // A blocker appears at each end, covering the arrow that can no longer move the value.
        rightButtonBlocker.SetActive(value >= textValues.Length - 1);
        leftButtonBlocker.SetActive(value <= 0);

        for (int i = 0; i < bars.Count; i++)
        {
            bars[i].color = i == value ? stylesheet.highlightedColor : stylesheet.normalBarColor;
        }
    }

    private void ClearBars()
    {
        foreach (Transform child in barsParent)
        {
            Destroy(child.gameObject);
        }

        bars.Clear();
    }

    private void onLanguageChange(string newLang)
    {
        valueText.text = Localization.Get(textValues[value]);
    }

    protected override void Start()
    {
        base.Start();

        // Subscribed here and removed in OnDestroy so labels follow language changes.
        Localization.OnLanguageChange += onLanguageChange;
    }

    private void Update()
    {
        if (!Application.isPlaying)
        {
            return;
        }


        var selectedGO = GUIKitchen.Me.eventSystem.currentSelectedGameObject;
        // The control counts as selected if it, or either of its arrow buttons, holds selection.
        bool selected = gameObject == selectedGO || leftButton.gameObject == selectedGO ||
                        rightButton.gameObject == selectedGO;

        backgroundImage.sprite = selected ? stylesheet.highlightedBackground : stylesheet.normalBackground;
        valueText.color = selected ? stylesheet.highlightedColor : stylesheet.normalTextColor;

        if (selected)
        {
            float inputAxis = JoyfulInput.GetAxisRaw("Horizontal", InputLibraryType.BOTH) + JoyfulInput.GetAxis("DPadX", InputLibraryType.JOYSTICK);
            float horLookSign = PresentationUtils.GetSignOrZero(inputAxis);
            // Steps once at the start of a push; the pad events fire even when the value is
            // already at an end and does not change.
            if (deviation == 0)
            {
                if (horLookSign > 0)
                {
                    Right();
                    if (OnPadRight != null)
                    {
                        OnPadRight();
                    }
                }
                else if (horLookSign < 0)
                {
                    Left();

                    if (OnPadLeft != null)
                    {
                        OnPadLeft();
                    }
                }
            }
            else
            {
                if (inputAxis == 0)
                {
                    deviation = 0;
                }
            }

            // Held input adds unscaled time, so it keeps counting while the game's time scale is
            // 0. Past 0.5 s the timer resets to 0 and the next frame steps again, giving about one
            // repeat per half second; releasing resets it at once.
            deviation += (inputAxis != 0 ? 1 : 0) * Time.unscaledDeltaTime;
            if (deviation > joystickResetTime)
            {
                deviation = 0;
            }
        }
        else
        {
            deviation = 0;
        }
    }

    protected override void OnDestroy()
    {
        Localization.OnLanguageChange -= onLanguageChange;
    }
}
