/*
 * Displays a results panel with up to three mistake icons in each of three rows (taste, technical,
 * temperature), plus an info panel that describes the selected icon. SetMistakeGUI fills the rows
 * and stores each slot's product ID and reason in parallel three-slot arrays. The Show*Info
 * methods later read those arrays by slot index to build the panel text. Show enables the panel.
 * Under joystick control, Update then moves a highlight through the 3x3 grid and opens the info
 * for the highlighted slot. Hiding clears the set flags, so info calls made before the next
 * SetMistakeGUI log a warning.
 */
#region

using System;
using System.Collections.Generic;
using UnityEngine;
using LanleTix;
#endregion

public class GUIMistakes : MonoBehaviour
{
    /// <summary>
    /// Sentinel value in the unwanted product IDs passed to SetMistakeGUI. A slot with this ID gets
    /// the unhealthy sprite and string ID instead of a product group lookup.
    /// </summary>
    public static int UnhealthyProductID = int.MinValue;

    /// <summary>
    /// Values 0..2 are the rows of the navigation grid. None (-1) is the reset value, so the first
    /// downward move wraps -1 + 1 to row 0, Taste.
    /// </summary>
    private enum MistakeRow
    {
        None = -1,
        Taste,
        Technical,
        Temperature,
    }

    #region !Header "Taste"!

    [Header("Taste")]
    public AutoLocalizedText TasteComponentText;
    public GUIMistakeElement[] TasteImages;
    public GameObject TasteRow;
    public GameObject TastePerfect;

    #endregion

    #region !Header "Technical"!

    [Header("Technical")]
    public AutoLocalizedText TechnicalComponentText;
    public GUIMistakeElement[] TechnicalImages;
    public GameObject TechnicalRow;
    public GameObject TechnicalPerfect;

    #endregion

    #region !Header "Temperature"!

    [Header("Temperature")]
    public AutoLocalizedText TemperatureComponentText;
    public GUIMistakeElement[] TemperatureImages;
    public GameObject TemperatureRow;
    public GameObject TemperaturePerfect;

    #endregion

    #region !Header "Settings"!

    [Header("Settings")]
    public RectTransform TasteInfoTransform;

    /// <summary>
    /// Fraction of screen width used to shift the info panel left of its anchor. At 1920 pixels
    /// wide, the default 0.005 gives 9.6 pixels.
    /// </summary>
    [Range(0f, 1f)]
    public float TasteInfoXOffsetInScreenWidthPercent = 0.005f;

    /// <summary>
    /// Fraction of screen height used for the panel's Y offset. At 1080 pixels high, the default
    /// gives 5.4 pixels.
    /// </summary>
    [Range(0f, 1f)]
    public float TasteInfoYOffsetInScreenHeightPercent = 0.005f;

    public AutoLocalizedText TasteInfoText;
    public GameObject OKBtn;
    public int OffsetFromScreenBorder = 5;
    public Color ProductNameInPanelInfoColor = Color.yellow;

    #endregion

    #region !Stored values (e.g, text, warnings etc.)

    /// <summary>
    /// True while the info panel is shown. While it is set, Update repositions the panel every
    /// frame so it follows the mouse or the highlight.
    /// </summary>
    private bool isTasteInfoVisible;

    #endregion

    #region !Joystick control

    /// <summary>
    /// Both stick axes must fall to this magnitude or below before another navigation step is
    /// accepted.
    /// </summary>
    [SerializeField]
    [Range(0f, 1f)]
    private float StickResetValue = 0.05f;

    [SerializeField]
    private Sprite UnhealthyProductSprite;

    [SerializeField]
    private string UnhealthyProductStringID = "UNHEALTHY";

    /// <summary>
    /// Set after a navigation step and cleared only when the stick returns near centre, so a held
    /// stick moves the highlight just once.
    /// </summary>
    private bool waitFor00;
    /// <summary>
    /// Set by Show, so the next joystick-mode Update rebuilds the highlight and opens the info for
    /// it.
    /// </summary>
    private bool refreshInfoPanelAtStart;

    /// <summary>
    /// Multiplies the X offset of the info panel under gamepad control.
    /// </summary>
    [SerializeField]
    private float VerticalGamePadMultiplierCorrection = 1.5f;

    /// <summary>
    /// Multiplies the Y offset of the info panel under gamepad control.
    /// </summary>
    [SerializeField]
    private float HorizontalGamePadMultiplierCorrection = 3.0f;

    /// <summary>
    /// Screen position of the highlighted icon's frame, used as the info panel anchor under gamepad
    /// control.
    /// </summary>
    private Vector2 HighlightPosition = Vector2.zero;

    #endregion

    protected void Awake()
    {
        //hide self, then parent
        gameObject.SetActive(false);
        transform.parent.gameObject.SetActive(false);
        // Also hides the info panel and clears the three set flags.
        HideMistakeGUI();
    }

    #region !Update

    /// <summary>
    /// Keeps a visible info panel positioned every frame. Under joystick control it also handles
    /// the initial highlight, LeftClick as OK, and stick navigation.
    /// </summary>
    private void Update()
    {
        if (isTasteInfoVisible)
        {
            PositionInfoPanel();
        }

        if (JoyfulInput.IsJoystickControl)
        {
            if (refreshInfoPanelAtStart)
            {
                // Resetting to column 0 and row None makes the downward move land on the leftmost
                // active icon of the first row that has one.
                currentX = 0;
                currentY = MistakeRow.None;

                MoveThroughtHighLightMatrix(Vector2.down);
                ShowInfoPanelForIcon();
                refreshInfoPanelAtStart = false;
            }

            if (JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK))
            {
                OkButton();
            }

            if (!waitFor00)
            {
                if (JoyfulInput.GetAxisRaw("Horizontal") != 0 || JoyfulInput.GetAxisRaw("Vertical") != 0)
                {
                    waitFor00 = true;

                    int xDirection = 0;
                    int yDirection = 0;

                    // Only the dominant axis counts, and a tie goes to vertical. For example,
                    // Horizontal 0.3 and Vertical 0.8 give (0, 1), which moves one row toward
                    // Taste because the move negates Y.
                    if (Mathf.Abs(JoyfulInput.GetAxisRaw("Horizontal")) >
                        Mathf.Abs(JoyfulInput.GetAxisRaw("Vertical")))
                    {
                        xDirection = JoyfulInput.GetAxisRaw("Horizontal") > 0 ? 1 : -1;
                        yDirection = 0;
                    }
                    else
                    {
                        xDirection = 0;
                        yDirection = JoyfulInput.GetAxisRaw("Vertical") > 0 ? 1 : -1;
                    }

                    MoveThroughtHighLightMatrix(new Vector2(xDirection, yDirection));
                    ShowInfoPanelForIcon();
                    // Returning skips the reset check this frame; the stick is off-centre at this
                    // point anyway.
                    return;
                }
            }

            // The latch clears only when both axes are near zero, within 0.05 by default.
            if (Mathf.Abs(JoyfulInput.GetAxisRaw("Horizontal")) <= StickResetValue &&
                Mathf.Abs(JoyfulInput.GetAxisRaw("Vertical")) <= StickResetValue)
            {
                waitFor00 = false;
            }
        }
    }

    #endregion

    #region !Mistakes set panel!

    #region !Public methods!

    /// <summary>
    /// Fills all three rows from one score. Index 0 of each mistake array is read, so each array
    /// needs at least one element. Unwanted product IDs take technical slots ahead of the technical
    /// mistakes.
    /// </summary>
    public void SetMistakeGUI(
        string comp1,
        ComponentDetailedScore.WorstTaste[] taste,
        string comp2,
        ComponentDetailedScore.WorstTechnic[] technical,
        string comp3,
        ComponentDetailedScore.WorstTemperature[] temperature,
        int[] unwantedProductsIDs)
    {
        SetTasteMistakes(comp1, taste);
        SetTechnicalMistakes(comp2, technical, unwantedProductsIDs);
        SetTemperatureMistakes(comp3, temperature);
    }

    public void Toggle(bool state)
    {
        if (state)
        {
            Show();
        }
        else
        {
            HideMistakeGUI();
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Clears every frame so no highlight remains from an earlier showing. The joystick
        // highlight is rebuilt on the next Update.
        HideAllBorders();

        //navigation
        refreshInfoPanelAtStart = true;
    }

    /// <summary>
    /// Hides the info panel first, then the whole panel; hiding the panel also clears the set
    /// flags.
    /// </summary>
    public void HideMistakeGUI()
    {
        HideInfo();
        Hide();
    }

    #endregion

    #region !Internal methods!

    /// <summary>
    /// Rebuilds both taste arrays with three slots. Slot i mirrors taste[i], and empty or missing
    /// slots get reason None and product "-1". TasteImages needs at least three elements.
    /// </summary>
    private void SetTasteMistakes(string compID, ComponentDetailedScore.WorstTaste[] taste)
    {
        TastesHaveBeenSet = true;

        tasteReasons = new ComponentDetailedScore.TasteFaultReason[3];
        tasteProducts = new string[3];

        if (taste[0] != null && taste[0] != null && taste[0].Id != -1)
        {
            // The component name is shown only when the first entry exists and has an ID other
            // than -1.
            TasteComponentText.StringID = Localization.Get("component_" + compID);
        }
        else
        {
            TasteComponentText.StringID = Localization.Get("");
        }

        TasteComponentText.Reload();

        //can be less then 3 reasons but never more
        for (int i = 0; i < 3 && i < taste.Length; i++)
        {
            // A null entry hides its icon but still resets the stored reason and product for that
            // slot.
            if (taste[i] != null)
            {
                TasteImages[i].gameObject.SetActive(true);
                TasteImages[i].MistakeImg.sprite = Singleton<ProductsManager>.Me.GetProductGroup(taste[i].Id).icon;
                tasteReasons[i] = taste[i].Reason;
                tasteProducts[i] = taste[i].Id.ToString();
            }
            else
            {
                TasteImages[i].gameObject.SetActive(false);
                TasteImages[i].MistakeImg.sprite = null;
                tasteReasons[i] = ComponentDetailedScore.TasteFaultReason.None;
                tasteProducts[i] = "-1";
            }
        }

        //Hide null images if there are any
        for (int i = taste.Length; i < 3; i++)
        {
            TasteImages[i].gameObject.SetActive(false);
            TasteImages[i].MistakeImg.sprite = null;
            tasteReasons[i] = ComponentDetailedScore.TasteFaultReason.None;
            tasteProducts[i] = "-1";
        }

        // A null first entry means no taste mistakes, so the row is swapped for the perfect
        // marker.
        if (taste[0] == null)
        {
            TasteRow.SetActive(false);
            TastePerfect.SetActive(true);
        }
        else
        {
            TasteRow.SetActive(true);
            TastePerfect.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the text as the coloured product name, a line break and the reason, then shows the
    /// panel at the mouse or highlight. The slot index must be 0..2.
    /// </summary>
    public void ShowTasteInfo(int taste)
    {
        // A missing SetMistakeGUI only logs a warning; the arrays from the latest set are still
        // read.
        if (!TastesHaveBeenSet)
        {
            Debug.LogWarning("Show before set");
        }

        string text = Localization.Get("product_" + tasteProducts[taste])
            .FormatColor(ProductNameInPanelInfoColor) + "\n";
        // The four too-much grades share one message and the four too-low grades share another, so
        // only the direction is shown, not the degree.
        switch (tasteReasons[taste])
        {
            case ComponentDetailedScore.TasteFaultReason.CompletelyTooMuch:
            case ComponentDetailedScore.TasteFaultReason.HighlyTooMuch:
            case ComponentDetailedScore.TasteFaultReason.AverageTooMuch:
            case ComponentDetailedScore.TasteFaultReason.LittleTooMuch:
                text += Localization.Get("TOO_MUCH");
                break;
            case ComponentDetailedScore.TasteFaultReason.Perfect:
                text += Localization.Get("");
                break;
            case ComponentDetailedScore.TasteFaultReason.LittleTooLow:
            case ComponentDetailedScore.TasteFaultReason.AverageTooLow:
            case ComponentDetailedScore.TasteFaultReason.HiglyTooLow:
            case ComponentDetailedScore.TasteFaultReason.CompletelyTooLow:
                text += Localization.Get("NOT_ENOUGHT");
                break;
            case ComponentDetailedScore.TasteFaultReason.None:
                text += Localization.Get("");
                break;
            case ComponentDetailedScore.TasteFaultReason.Unwanted:
                text += Localization.Get("UNWANTED");
                break;
        }

        TasteInfoText.StringID = text;
        TasteInfoText.Reload();

        PositionInfoPanel();
        TasteInfoTransform.gameObject.SetActive(true);
        isTasteInfoVisible = true;
    }

    #endregion

    #region !Technical!

    /// <summary>
    /// Fills the three technical slots in two passes. Unwanted product IDs go in first; technical
    /// mistakes then fill whichever slots remain.
    /// </summary>
    private void SetTechnicalMistakes(string compID, ComponentDetailedScore.WorstTechnic[] technical,
        int[] unwantedProductsIDs)
    {
        TechnicalHaveBeenSet = true;

        technicalReasons = new ComponentDetailedScore.BadTechnickDetails[3];
        technicalProducts = new string[3];

        if (technical[0] != null && technical[0] != null && technical[0].Id != -1)
        {
            TechnicalComponentText.StringID = Localization.Get("component_" + compID);
        }
        else
        {
            TechnicalComponentText.StringID = Localization.Get("");
        }

        TechnicalComponentText.Reload();

        int filled = 0;
        //can be less then 3 products reasons but never more
        for (int i = 0; i < 3 && i < unwantedProductsIDs.Length; i++)
        {
            TechnicalImages[i].gameObject.SetActive(true);


            // The unhealthy sentinel gets its own sprite and string ID; any other ID uses its
            // product group icon.
            if (unwantedProductsIDs[i] == UnhealthyProductID)
            {
                TechnicalImages[i].MistakeImg.sprite = UnhealthyProductSprite;
                technicalReasons[i] = new ComponentDetailedScore.BadTechnickDetails()
                {UnhealthyProductValue = 0};
                technicalProducts[i] = UnhealthyProductStringID;
            }
            else
            {
                TechnicalImages[i].MistakeImg.sprite = Singleton<ProductsManager>.Me.GetProductGroup(unwantedProductsIDs[i]).icon;
                // An UnwantedProductValue of 0 passes ShouldConsiderMistakeValue, so the info text
                // lists this slot as unwanted.
                technicalReasons[i] = new ComponentDetailedScore.BadTechnickDetails()
                {UnwantedProductValue = 0};
                technicalProducts[i] = unwantedProductsIDs[i].ToString();
            }

            filled++;
        }

        // Only the slots left after the unwanted pass are filled. For example, two unwanted IDs
        // make filled 2, so only technical[0] is placed, in slot 2.
        for (int i = 0; i < 3 - filled && i < technical.Length; i++)
        {
            if (technical[i] != null)
            {
                TechnicalImages[i + filled].gameObject.SetActive(true);
                TechnicalImages[i + filled].MistakeImg.sprite = Singleton<ProductsManager>.Me.GetProductGroup(technical[i].Id).icon;

                if (technical[i].BadTech != null)
                {
                    technicalReasons[i + filled] = technical[i].BadTech;
                }
                else
                {
                    // An empty details object lets ShowTechnicalInfo read that slot's fields.
                    technicalReasons[i + filled] = new ComponentDetailedScore.BadTechnickDetails();
                }

                technicalProducts[i + filled] = technical[i].Id.ToString();
            }
            else
            {
                TechnicalImages[i + filled].gameObject.SetActive(false);
                TechnicalImages[i + filled].MistakeImg.sprite = null;
                technicalReasons[i + filled] = new ComponentDetailedScore.BadTechnickDetails();
                technicalProducts[i + filled] = "-1";
            }
        }

        //Hide null images if there are any
        for (int i = technical.Length + filled; i < 3; i++)
        {
            TechnicalImages[i].gameObject.SetActive(false);
            TechnicalImages[i].MistakeImg.sprite = null;
            technicalReasons[i] = new ComponentDetailedScore.BadTechnickDetails();
            technicalProducts[i] = "-1";
        }

        // The row counts as perfect only when there is neither a technical mistake nor an unwanted
        // product.
        if (technical[0] == null && filled == 0)
        {
            TechnicalRow.SetActive(false);
            TechnicalPerfect.SetActive(true);
        }
        else
        {
            TechnicalRow.SetActive(true);
            TechnicalPerfect.SetActive(false);
        }
    }

    /// <summary>
    /// Adds one line per detail value that ShouldConsiderMistakeValue accepts, in fixed order: cut,
    /// amount, appliance, unwanted, missing. No line break follows the name unless at least one
    /// line is added.
    /// </summary>
    public void ShowTechnicalInfo(int technical)
    {
        if (!TechnicalHaveBeenSet)
        {
            Debug.LogWarning("Show before set");
        }

        string text = Localization.Get("product_" + technicalProducts[technical])
            .FormatColor(ProductNameInPanelInfoColor);
        if (ShouldConsiderMistakeValue(technicalReasons[technical].BadlyChoopedPortionsValue))
        {
            text += "\n";
            text += Localization.Get("BAD_CUT");
        }

        if (ShouldConsiderMistakeValue(technicalReasons[technical].UsedBadAmoutOfProductValue))
        {
            text += "\n";
            text += Localization.Get("BAD_AMOUNT");
        }

        if (ShouldConsiderMistakeValue(technicalReasons[technical].BadKitchenApplianceValue))
        {
            text += "\n";
            text += Localization.Get("WR_KITCHEN_APP");
        }

        if (ShouldConsiderMistakeValue(technicalReasons[technical].UnwantedProductValue))
        {
            text += "\n";
            text += Localization.Get("UNWANTED");
        }

        if (ShouldConsiderMistakeValue(technicalReasons[technical].MissingProductValue))
        {
            text += "\n";
            text += Localization.Get("MISSING_PRDCT");
        }

        TasteInfoText.StringID = text;
        TasteInfoText.Reload();

        PositionInfoPanel();
        TasteInfoTransform.gameObject.SetActive(true);
        isTasteInfoVisible = true;
    }

    #endregion

    #region !Temperature!

    /// <summary>
    /// Uses the same slot layout as the taste row, storing TemperatureFaultReason values.
    /// </summary>
    private void SetTemperatureMistakes(string compID, ComponentDetailedScore.WorstTemperature[] temperature)
    {
        TemperatureHaveBeenSet = true;

        temperatureReasons = new ComponentDetailedScore.TemperatureFaultReason[3];
        temperatureProducts = new string[3];

        if (temperature != null && temperature[0] != null && temperature[0].Id != -1)
        {
            TemperatureComponentText.StringID = Localization.Get("component_" + compID);
        }
        else
        {
            TemperatureComponentText.StringID = Localization.Get("");
        }

        TemperatureComponentText.Reload();

        //can be less then 3 reasons but never more
        for (int i = 0; i < 3 && i < temperature.Length; i++)
        {
            if (temperature[i] != null)
            {
                TemperatureImages[i].gameObject.SetActive(true);
                TemperatureImages[i].MistakeImg.sprite = Singleton<ProductsManager>.Me.GetProductGroup(temperature[i].Id).icon;
                temperatureReasons[i] = temperature[i].Reason;
                temperatureProducts[i] = temperature[i].Id.ToString();
            }
            else
            {
                TemperatureImages[i].gameObject.SetActive(false);
                TemperatureImages[i].MistakeImg.sprite = null;
                temperatureReasons[i] = ComponentDetailedScore.TemperatureFaultReason.None;
                temperatureProducts[i] = "-1";
            }
        }

        //Hide null images if there are any
        for (int i = temperature.Length; i < 3; i++)
        {
            TemperatureImages[i].gameObject.SetActive(false);
            TemperatureImages[i].MistakeImg.sprite = null;
            temperatureReasons[i] = ComponentDetailedScore.TemperatureFaultReason.None;
            temperatureProducts[i] = "-1";
        }

        if (temperature[0] == null)
        {
            TemperatureRow.SetActive(false);
            TemperaturePerfect.SetActive(true);
        }
        else
        {
            TemperatureRow.SetActive(true);
            TemperaturePerfect.SetActive(false);
        }
    }

    /// <summary>
    /// Builds the coloured product name, a line break and the too hot or too cold message for the
    /// slot, then shows the panel.
    /// </summary>
    public void ShowTemperaturInfo(int temperature)
    {
        if (!TemperatureHaveBeenSet)
        {
            Debug.LogWarning("Show before set");
        }

        string text = Localization.Get("product_" + temperatureProducts[temperature])
            .FormatColor(ProductNameInPanelInfoColor) + "\n";
        switch (temperatureReasons[temperature])
        {
            case ComponentDetailedScore.TemperatureFaultReason.None:
                text += Localization.Get("");
                break;
            case ComponentDetailedScore.TemperatureFaultReason.TooHot:
                text += Localization.Get("TOO_HOT");
                break;
            case ComponentDetailedScore.TemperatureFaultReason.TooCold:
                text += Localization.Get("TOO_COLD");
                break;
        }

        TasteInfoText.StringID = text;
        TasteInfoText.Reload();

        PositionInfoPanel();
        TasteInfoTransform.gameObject.SetActive(true);
        isTasteInfoVisible = true;
    }

    #endregion

    #region !Taste!

    /// <summary>
    /// Each flag is set by its Set method and cleared by Hide; the matching Show*Info method only
    /// warns when it is false.
    /// </summary>
    private bool TastesHaveBeenSet = false;
    private bool TechnicalHaveBeenSet = false;
    private bool TemperatureHaveBeenSet = false;
    /// <summary>
    /// Column 0..2 of the highlighted icon.
    /// </summary>
    private int currentX;
    /// <summary>
    /// Row of the highlighted icon; Update resets it to None whenever the highlight is rebuilt.
    /// </summary>
    private MistakeRow currentY;
    private const int mistakesRowsCount = 3;
    private const int mistakesColumnsCount = 3;
    /// <summary>
    /// Parallel three-slot arrays, indexed like the icon arrays. Each product entry holds a product
    /// ID as a string, "-1" for an empty slot, or the unhealthy string ID.
    /// </summary>
    private ComponentDetailedScore.TasteFaultReason[] tasteReasons;
    private string[] tasteProducts;
    private ComponentDetailedScore.BadTechnickDetails[] technicalReasons;
    private string[] technicalProducts;
    private ComponentDetailedScore.TemperatureFaultReason[] temperatureReasons;
    private string[] temperatureProducts;

    #endregion

    #region !Sorting helper!

    /// <summary>
    /// Comparison that sorts taste arrays with the largest weighted deficit first. It never returns
    /// 0: equal scores return 1.
    /// </summary>
    public static int HelperTasteSortMethod(
        ComponentDetailedScore.WorstTaste[] WT1,
        ComponentDetailedScore.WorstTaste[] WT2)
    {
        if (TasteScoreToCompare(WT1) > TasteScoreToCompare(WT2)) return -1;
        return 1;
    }

    /// <summary>
    /// Sums (1 - Score) * TasteWeight over entries whose ID is not -1. For example, scores 0.5 and
    /// 0.8 with weights 2 and 1 give 1.0 + 0.2 = 1.2.
    /// </summary>
    private static float TasteScoreToCompare(ComponentDetailedScore.WorstTaste[] WT)
    {
        float ret = 0;

        foreach (var w in WT)
        {
            if (w.Id != -1)
            {
                ret += (1 - w.Score) * w.TasteWeight;
            }
        }

        return ret;
    }

    /// <summary>
    /// Copies the first n items into a new array, padding with default(T). A two-item list with n
    /// of 3 gives [a, b, default]; a longer list is cut to n.
    /// </summary>
    public static T[] ListToNElementTab<T>(List<T> list, int n)
    {
        T[] tab = new T[n];

        for (int i = 0; i < n; i++)
        {
            if (list.Count > i)
            {
                tab[i] = list[i];
            }
            else
            {
                tab[i] = default(T);
            }
        }

        return tab;
    }

    #endregion

    #region !Positioning!

    /// <summary>
    /// X is scaled by VerticalGamePadMultiplierCorrection and Y by
    /// HorizontalGamePadMultiplierCorrection. At 1920x1080 with the defaults, this gives (-14.4,
    /// 16.2) pixels.
    /// </summary>
    private Vector3 GamePadInfoPanelOffsetPosition()
    {
        return new Vector3(-Screen.width * VerticalGamePadMultiplierCorrection * TasteInfoXOffsetInScreenWidthPercent, Screen.height * HorizontalGamePadMultiplierCorrection * TasteInfoYOffsetInScreenHeightPercent);
    }

    /// <summary>
    /// At 1920x1080 with the defaults, this gives (-9.6, 5.4) pixels.
    /// </summary>
    private Vector3 MouseInfoPanelOffsetPosition()
    {
        return new Vector3(-Screen.width * TasteInfoXOffsetInScreenWidthPercent, Screen.height * TasteInfoYOffsetInScreenHeightPercent);
    }

    /// <summary>
    /// Anchors the panel to the highlighted icon under joystick control, otherwise to
    /// Input.mousePosition, then adds the matching offset.
    /// </summary>
    private void PositionInfoPanel()
    {
        if (JoyfulInput.IsJoystickControl)
        {
            TasteInfoTransform.position = ((Vector3)HighlightPosition) + GamePadInfoPanelOffsetPosition();
        }
        else
        {
            TasteInfoTransform.position = Input.mousePosition + MouseInfoPanelOffsetPosition();
        }
    }

    #endregion

    public void OkButton()
    {
        HideMistakeGUI();
    }

    /// <summary>
    /// Disables the frames in all three rows. It is called before a new frame is enabled, so at
    /// most one highlight shows.
    /// </summary>
    private void HideAllBorders()
    {
        foreach (GUIMistakeElement element in TasteImages)
        {
            element.Frame.enabled = false;
        }

        foreach (GUIMistakeElement element in TechnicalImages)
        {
            element.Frame.enabled = false;
        }

        foreach (GUIMistakeElement element in TemperatureImages)
        {
            element.Frame.enabled = false;
        }
    }

    /// <summary>
    /// Steps the highlight one cell with wraparound and skips inactive icons by recursing in the
    /// same direction. It returns at once when no row has its first icon active.
    /// </summary>
    private void MoveThroughtHighLightMatrix(Vector2 direction)
    {
        if (!(TasteImages[0].MistakeImg.IsActive() || TechnicalImages[0].MistakeImg.IsActive() ||
            TemperatureImages[0].MistakeImg.IsActive()))
            return;

        bool allEmpty = true;

        // C# % keeps the sign, so moving left from column 0 gives -1, which the next lines wrap to
        // 2. Y is negated, so positive stick Y moves toward row 0.
        currentX = (currentX + (int)direction.x) % mistakesColumnsCount;
        currentY = (MistakeRow)(((int)currentY + -(int)direction.y) % mistakesRowsCount);

        currentX = (currentX < 0) ? (currentX + mistakesColumnsCount) : currentX;
        currentY = (currentY < 0) ? (currentY + mistakesRowsCount) : currentY;

        GUIMistakeElement[] checkedRow;
        switch (currentY)
        {
            case MistakeRow.Taste:
                checkedRow = TasteImages;
                break;
            case MistakeRow.Technical:
                checkedRow = TechnicalImages;
                break;
            case MistakeRow.Temperature:
                checkedRow = TemperatureImages;
                break;
            default:
                checkedRow = new GUIMistakeElement[3];
                break;
        }

        // An active icon at the new cell is highlighted, and its frame position is stored as the
        // info panel anchor.
        if (checkedRow[currentX].MistakeImg.IsActive())
        {
            //highlight
            HideAllBorders();
            checkedRow[currentX].Frame.enabled = true;
            HighlightPosition = checkedRow[currentX].Frame.rectTransform.position;
            return;
        }
        else if (direction.y != 0)
        {
            // On a vertical move onto an inactive cell, the row is scanned right to left. Each
            // active icon overwrites currentX, so the leftmost active icon ends up highlighted.
            for (int i = checkedRow.Length - 1; i >= 0; i--)
            {
                if (checkedRow[i].MistakeImg.IsActive())
                {
                    currentX = i;
                    HideAllBorders();
                    checkedRow[currentX].Frame.enabled = true;
                    HighlightPosition = checkedRow[currentX].Frame.rectTransform.position;
                    allEmpty = false;
                }
            }

            // A row with no active icon is skipped by moving again in the same direction.
            if (allEmpty)
            {
                MoveThroughtHighLightMatrix(direction);
            }
        }

        // A horizontal move onto an inactive cell moves again, so the highlight skips to the next
        // active icon in the row, wrapping around.
        if (direction.x != 0)
        {
            MoveThroughtHighLightMatrix(direction);
        }
    }

    /// <summary>
    /// Opens the info for the highlighted cell; nothing happens while the row is None.
    /// </summary>
    private void ShowInfoPanelForIcon()
    {
        if (currentY == MistakeRow.Taste)
        {
            ShowTasteInfo(currentX);
        }
        else if (currentY == MistakeRow.Technical)
        {
            ShowTechnicalInfo(currentX);
        }
        else if (currentY == MistakeRow.Temperature)
        {
            ShowTemperaturInfo(currentX);
        }
    }

    /// <summary>
    /// Clearing the set flags makes a later info call without a new SetMistakeGUI log a warning.
    /// </summary>
    private void Hide()
    {
        gameObject.SetActive(false);
        TastesHaveBeenSet = TechnicalHaveBeenSet = TemperatureHaveBeenSet = false;
    }

    public void HideInfo()
    {
        TasteInfoTransform.gameObject.SetActive(false);
        isTasteInfoVisible = false;
    }

    #endregion

    /// <summary>
    /// A detail value counts as a mistake when it is below 1.0, except for -1. For example, 0 and
    /// 0.5 count, while 1.0 and -1 do not.
    /// </summary>
    private bool ShouldConsiderMistakeValue(float value)
    {
        return value < 1.0f && value != -1.0f;
    }
}
