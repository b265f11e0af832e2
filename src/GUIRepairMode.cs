/*
 * Runs the repair-company picker. A panel slides in and out from an unscaled timer. A carousel of
 * logo images scrolls through RepairCompanyList with the mouse wheel or the D-pad. The info window
 * shows the selected company's condition, cost and time. Start must save the images' positions and
 * scales before any scroll, because each scroll moves the images one slot over and tweens them
 * back to those saved slots. Active and scrolling gate input.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GUIRepairMode : MonoBehaviour
{
    public List<RawImage> ShowedCompany = new List<RawImage>();
    private int countOfCompany = 7;
    public int CountOfCompany
    {
        get { return countOfCompany; }
        set
        {
            // Forces an odd count for zero or more, for example 6 becomes 7 and 7 stays 7.
            if (value % 2 != 1)
            {
                countOfCompany = value + 1;
            }
            else
            {
                countOfCompany = value;
            }
        }
    }

    private Vector3[] StartPositions;
    private Vector3[] StartScales;

    public float AnimationTime = 0.25f;

    public Text procentageConditionInfo;
    public Text cashInfo;
    public Text timeInfo;
    public Text busy;

    public GameObject InfoWindow;

    public RectTransform UIMenu;
    public Vector3 HideWindowPosition;
    public Vector3 ShowWindowPosition;
    /// <summary>
    /// +1 slides the panel in and -1 slides it out; OpenWindow and CloseWindow switch it.
    /// </summary>
    private float LerpMultipler = -1;
    public RepairCompanyList companyList;

    private bool scrolling = false;

    public static bool Active = false;
    [Range(0, 1)]
    public float LerpTimer = 0;

    void Start ()
    {
        companyList = LanleTix.Singleton<RepairMode>.Me.GetComponent<RepairCompanyList>();
        SaveStartPositions();
        RefreshIconCompanies();
    }
	
	void Update ()
    {
        // Unscaled time keeps the slide moving when the time scale is zero; the factor 3 makes a
        // full slide take about a third of a second.
        LerpTimer += Time.unscaledDeltaTime * LerpMultipler * 3;

        UIMenu.anchoredPosition = Vector3.Lerp(HideWindowPosition, ShowWindowPosition, PresentationUtils.SinPow01WithMargins(LerpTimer, 0.6f, 0f, 0.2f));

        // The panel still slides out after closing, but input and the info window are only handled
        // while open.
        if (!Active)
            return;

        // The info window appears only once the timer has passed 1, after the slide-in ends.
        if (LerpTimer > 1.0f)
            InfoWindow.SetActive(true);
        else
            InfoWindow.SetActive(false);


        float axisValue = JoyfulInput.GetAxis("Mouse ScrollWheel", InputLibraryType.KEYBOARD) + JoyfulInput.GetAxis("DPadY", InputLibraryType.JOYSTICK);
        if(axisValue > 0)
        {
            ScrollUp();
        }
        else if (axisValue < 0)
        {
            ScrollDown();
        }
    }

    public void OpenWindow()
    {
        Active = true;

        // The timer is not clamped in Update and may be far below 0, so it is reset here to start
        // sliding at once.
        if (LerpTimer < 0)
            LerpTimer = 0;

        LerpMultipler = 1;
    }
    public void CloseWindow()
    {
        Active = false;

        if (LerpTimer > 1)
            LerpTimer = 1f;

        LerpMultipler = -1;

        InfoWindow.SetActive(false);
    }

    public void UpdateWindowInfo(int condition ,int cash ,int time)
    {
        // The busy label shows once the selected company's repair count reaches its
        // MaxRepairCount.
        if (LanleTix.Singleton<RepairMode>.Me.CountOfRepair[LanleTix.Singleton<RepairCompanyList>.Me.SelectedCompanyID] < LanleTix.Singleton<RepairCompanyList>.Me.SelectedToHire.MaxRepairCount)
        {
            busy.gameObject.SetActive(false);
        }
        else
        {
            busy.gameObject.SetActive(true);
        }
            


        procentageConditionInfo.text = "[" + condition + "%]";
        cashInfo.text = cash.ToString();
        timeInfo.text = time.ToString() +  Localization.Get("duration_s");
    }

    #region ScrollMechanics

    public void ScrollDown()
    {
        if (scrolling)
            return;
        companyList.SelectNext();
        RefreshIconCompanies();

        scrolling = true;
        // Each image first jumps to the next slot's position and scale, then tweens back to its
        // own slot, so the images appear to move one step.
        for (int i = 0; i < ShowedCompany.Count - 1; i++)
        {
            ShowedCompany[i].rectTransform.anchoredPosition = StartPositions[i+1];
            ShowedCompany[i].rectTransform.localScale = StartScales[i + 1];
        }
        for (int i = 0; i < ShowedCompany.Count; i++)
        {
            // Any finished tween clears scrolling, which blocks new scroll input while the
            // animation runs.
            ShowedCompany[i].rectTransform.DOAnchorPos(StartPositions[i], AnimationTime, false).OnComplete(() => { scrolling = false; });
            ShowedCompany[i].rectTransform.DOScale(StartScales[i], AnimationTime);
        }
    }
    public void ScrollUp()
    {

        if (scrolling)
            return;
        companyList.SelectPrev();
        RefreshIconCompanies();

        scrolling = true;
        for (int i = ShowedCompany.Count-1; i > 0; i--)
        {
            ShowedCompany[i].rectTransform.anchoredPosition = StartPositions[i - 1];
            ShowedCompany[i].rectTransform.localScale = StartScales[i - 1];
        }

        for (int i = 0; i < ShowedCompany.Count; i++)
        {
            ShowedCompany[i].rectTransform.DOAnchorPos(StartPositions[i], AnimationTime, false).OnComplete(() => { scrolling = false; } );
            ShowedCompany[i].rectTransform.DOScale(StartScales[i], AnimationTime);
        }
    }

    private void RefreshIconCompanies()
    {
        for (int i = 0; i < ShowedCompany.Count; i++)
        {
          // Offsets run from -Count/2 upward, for example -3..3 for seven images, so the middle
          // image gets offset 0.
          ShowedCompany[i].texture = companyList.Get(i - ShowedCompany.Count/2).Logo;
        }
    }

    private void SaveStartPositions()
    {
        StartPositions = new Vector3[ShowedCompany.Count];
        StartScales = new Vector3[ShowedCompany.Count];
        int index = 0;
        foreach (RawImage c in ShowedCompany)
        {     
            StartPositions[index] = c.rectTransform.anchoredPosition;
            StartScales[index] = c.rectTransform.localScale;
            index++;
        }
    }

    #endregion
}
