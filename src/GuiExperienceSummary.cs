/*
 * End-of-day experience window. On open it rebuilds the day's starting XP from the last day
 * history and places the level bar at that point. After fadeInTime it runs two tracks in parallel:
 * the level bar and XP counter animation, and the reward lines fading in one by one. The next
 * button fades in only after both animatingLevel and animatingRewards are false. Its label names
 * the next step in priority order: perk, skills, recipes, then next day. Joystick AltClick closes
 * the window once the level animation is done.
 */
using DG.Tweening;

using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TMPro;

using UnityEngine;

using static PlayerStats;

public class GuiExperienceSummary : GUIGenericWindow
{
    #region Exp Area settings
    [Header("GUI Experience Summary")]
    [SerializeField] private RectTransform rtPanelParent;

    [Header("Level Bar")]
    [SerializeField] private RectTransform rtLevelBar;
    [SerializeField] private RectTransform rtGreenBar;
    [SerializeField] private RectTransform rtYellowBar;
    [SerializeField] private RectTransform rtBarLeft;
    [SerializeField] private RectTransform rtBarRight;
    [SerializeField] private TextMeshProUGUI tmpLevelValue;
    [SerializeField] private TextMeshProUGUI tmpExpSum;
    [SerializeField] private TextMeshProUGUI tmpCurrentXP;
    [SerializeField] private UnityEngine.UI.Text txtSkillPointsValue;
    [SerializeField] private CanvasGroup perksAvailableFader;
    [SerializeField] private CanvasGroup decoAvailableFader;
    [SerializeField] private CanvasGroup maxLevelFader;

    [Header("Exp Info Area")]
    [SerializeField] private RectTransform rtExpInfoArea;
    [SerializeField] private CanvasGroup infoFader;
    [SerializeField] private float objectFadeDuration;
    [SerializeField] private GUIExpNameValuePair pDaily;
    [SerializeField] private GUIExpNameValuePair pDishStars;
    [SerializeField] private GUIExpNameValuePair pQuests;
    [SerializeField] private GUIExpNameValuePair pEvent;
    [SerializeField] private GUIExpNameValuePair pContest;
    [SerializeField] private GUIExpNameValuePair pFameStar;

    private List<GUIExpNameValuePair> allExpLines;
    /// <summary>
    /// Built lazily in a fixed order, which sets the order in which AnimateRewards reveals the
    /// lines.
    /// </summary>
    private List<GUIExpNameValuePair> AllExpLines
    {
        get
        {
            if (allExpLines == null)
            {
                allExpLines = new List<GUIExpNameValuePair>{ pDaily, pDishStars, pQuests, pEvent, pContest, pFameStar };
            }
            return allExpLines;
        }
    }

    [Header("Next Buttons")]
    [SerializeField] private CanvasGroup btnNext;
    [SerializeField] private TMPPack tmpNextBtn;
    #endregion

    #region Animation Vars
    /// <summary>
    /// Time for the yellow bar to cross the whole bar; partial moves take that fraction of it.
    /// </summary>
    [SerializeField] private float yellowBarMoveDuration = 2f;
    #endregion

    private PlayerStats.DayHistory thisDayHistory;
    /// <summary>
    /// Day's starting XP: current XP minus the sum of today's dailyExp entries.
    /// </summary>
    private int prevExp;
    private int currentExp;

    private bool animatingLevel;
    private bool animatingRewards;
    private bool unlockedDecoration;

    //--------------------------------------------------
    public override void OpenWindow()
    {
        base.OpenWindow();
        StartWindowAnimation();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        Debug.Log("Hiding: " + gameObject.name);
    }

    // Flow functions
    void StartWindowAnimation()
    {
        PrepareData();

        // Both flags must clear before AnimateButton reveals the next button.
        animatingLevel = animatingRewards = true;
        unlockedDecoration = false;

        // Reset on every open so badges and the button left visible by a previous showing start
        // hidden again.
        infoFader.alpha = maxLevelFader.alpha = decoAvailableFader.alpha = perksAvailableFader.alpha = btnNext.alpha = 0;
        perksAvailableFader.gameObject.SetActive(false);
        decoAvailableFader.gameObject.SetActive(false);
        maxLevelFader.gameObject.SetActive(false);
        btnNext.interactable = false;

        SetCurrentXP(prevExp);
        tmpExpSum.SetText("+" + thisDayHistory.dailyExp.Values.Sum() + " " + Localization.Get("ui_xp"));
        // Same level passed twice, so skill points start at "0" and count up as levels are gained.
        SetCurrentSkillPoints(thisDayHistory.playerExperienceLevel, thisDayHistory.playerExperienceLevel);

        //get info
        InitLevelBar();
        // Nested conditions pick the first step that applies: an unlockable perk, then spendable
        // points with accessible skills, then the recipe window, else next day.
        tmpNextBtn.SetTextID(
            (LanleTix.Singleton<SkillSystem>.Me.CanUnlockPerk) ? 
            Localization.Get("ui_choose_perk") + TMPCreator.Me.textIconArrow :
            LanleTix.Singleton<SkillSystem>.Me.SkillPoints > 0 && LanleTix.Singleton<SkillSystem>.Me.GetAllAccessibleSkills().Count > 0 ? 
            Localization.Get("ui_choose_skills") + TMPCreator.Me.textIconArrow :
            LanleTix.Singleton<UnlockRecipeAtEndDayManager>.Me.ShouldShowWindow() ?
            Localization.Get("ui_choose_recipes") + TMPCreator.Me.textIconArrow :
            Localization.Get("ui_next_day") + TMPCreator.Me.textIconArrow);

        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForSeconds(() => { ShowLevel(); }, fadeInTime);
        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForSeconds(() => { ShowRewards(); }, fadeInTime);
        LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(AnimateButton());
    }

    void PrepareData()
    {
        thisDayHistory = PlayerStats.Me.dayHistory.Last();
        currentExp = PlayerStats.Me.experience;
        prevExp = currentExp - thisDayHistory.dailyExp.Values.Sum();
    }

    void ShowLevel()
    {
        LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(AnimateLevelBar());
        LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(AnimateCurrentXP());
    }

    void InitLevelBar()
    {
        int startLevel = thisDayHistory.playerExperienceLevel;

        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForEndOfFrame(() => { tmpLevelValue.SetText(startLevel.ToString()); });

        // Puts the bar at the fraction of the starting level covered by prevExp; with that level
        // at 100 XP, the next at 200 and prevExp 150, it sits halfway.
        float pos = Mathf.Lerp(rtBarLeft.localPosition.x, rtBarRight.localPosition.x - 0, GetBarPercentForLevel(startLevel, true));
        rtGreenBar.localPosition = new Vector3(pos, rtGreenBar.localPosition.y);
        // Yellow starts on the green bar; green keeps the day's starting point while yellow
        // advances.
        rtYellowBar.localPosition = rtGreenBar.localPosition;

    }

    IEnumerator AnimateLevelBar()
    {
        int startLevel = thisDayHistory.playerExperienceLevel;
        int endLevel = PlayerStats.Me.expLevel;
        float duration = 0;

        //check if unlock decoration
        CheckIfUnlockedDecoration(startLevel, endLevel);

        // For each level gained, yellow runs to the right end, then both bars jump back to the
        // left and the level text increments. For levels after the first, prevExp is below their
        // range, so InverseLerp returns 0 and the move takes the full yellowBarMoveDuration.
        for (int i = startLevel; i < endLevel; i++)
        {
            duration = yellowBarMoveDuration * (1f - GetBarPercentForLevel(i, true));
            rtYellowBar.DOLocalMoveX(rtBarRight.localPosition.x, duration).SetEase(Ease.Linear);
            // Extra 0.05 s lets the tween finish before the bars are reset. This waits in scaled
            // time, like AnimateCurrentXP's Time.time loop, which keeps the two tracks in step.
            yield return new WaitForSeconds(duration + 0.05f);
            rtGreenBar.localPosition = rtBarLeft.localPosition;
            rtYellowBar.localPosition = rtBarLeft.localPosition;

            tmpLevelValue.SetText((i + 1).ToString());
            SetCurrentSkillPoints(startLevel, i + 1);
        } // animate each level change

        // Last partial move to currentExp's share of endLevel; at a level with no next threshold
        // the percent is 1, a full bar.
        float targetXPos = Mathf.Lerp(rtBarLeft.localPosition.x, rtBarRight.localPosition.x, GetBarPercentForLevel(endLevel, false));
        duration = yellowBarMoveDuration * (GetBarPercentForLevel(endLevel, false));
        rtYellowBar.DOLocalMoveX(targetXPos, duration);
        yield return new WaitForSeconds(duration);

        //show skill point and possible decoration
        if (LanleTix.Singleton<SkillSystem>.Me.CanUnlockPerk)
        {
            perksAvailableFader.gameObject.SetActive(true);
            perksAvailableFader.DOFade(1, objectFadeDuration);
        }
        if (unlockedDecoration)
        {
            decoAvailableFader.gameObject.SetActive(true);
            decoAvailableFader.DOFade(1, objectFadeDuration);
        }

        // Max-level badge compares against the Level of the last threshold entry.
        if (endLevel == Constants.Me.ExperienceLevelsThreshold.Last().Level)
        {
            maxLevelFader.gameObject.SetActive(true);
            maxLevelFader.DOFade(1, objectFadeDuration);
        }

        animatingLevel = false;
    }

    /// <summary>
    /// Indexes ExperienceLevelsThreshold by level number for each level reached today; when no
    /// level was gained the loop does not run.
    /// </summary>
    void CheckIfUnlockedDecoration(int startLevel, int endLevel)
    {
        for (int i = startLevel + 1; i <= endLevel; i++)
        {
            unlockedDecoration |= Constants.Me.ExperienceLevelsThreshold[i].UnlockDecoration;
        }
    }

    IEnumerator AnimateCurrentXP()
    {
        int startLevel = thisDayHistory.playerExperienceLevel;
        int endLevel = PlayerStats.Me.expLevel;
        float duration = 0;
        float XP = prevExp;
        float tempXP = prevExp;
        for (int i = startLevel; i < endLevel; i++)
        {
            // Same per-level duration as AnimateLevelBar plus its 0.05 s pause, so the counter
            // lands on each threshold as the bar resets.
            duration = (yellowBarMoveDuration * (1f - GetBarPercentForLevel(i, true))) + 0.05f;
            var startTime = Time.time;

            // Target is the first threshold above the current XP, which is the minimum XP of the
            // next level.
            float targetXP = Constants.Me.ExperienceLevelsThreshold.FirstOrDefault(x => x.LevelMinExp > XP).LevelMinExp;
            while (Time.time < startTime + duration)
            {
                yield return null;
                XP = Mathf.Lerp(tempXP, targetXP, (Time.time - startTime) / duration);
                SetCurrentXP(XP);
            }

            XP = targetXP;
            tempXP = XP;
        } // animate each level

        // Final stretch from the last threshold, or prevExp if no level was gained, up to
        // currentExp over the bar's last move time.
        duration = yellowBarMoveDuration * (GetBarPercentForLevel(endLevel, false));
        var startT = Time.time;
        while (Time.time < startT + duration)
        {
            yield return null;
            XP = Mathf.Lerp(tempXP, (float)currentExp, (Time.time - startT) / duration);
            SetCurrentXP(XP);
        }

        SetCurrentXP(currentExp);
    }

    /// <summary>
    /// Each line is shown only for experience types present in today's dailyExp; the rest are
    /// hidden.
    /// </summary>
    void ShowRewards()
    {
        ShowRewardFor(pDaily, ExperienceType.Daily);
        ShowRewardFor(pDishStars, ExperienceType.Dish_Stars);
        ShowRewardFor(pQuests, ExperienceType.Quest);
        ShowRewardFor(pEvent, ExperienceType.Event);
        ShowRewardFor(pContest, ExperienceType.Contest);
        ShowRewardFor(pFameStar, ExperienceType.Fame);

        //fade in info window
        infoFader.DOFade(1, objectFadeDuration).OnComplete(() =>
            {
                LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(AnimateRewards());
            });
    }

    void ShowRewardFor(GUIExpNameValuePair pair, ExperienceType expType)
    {
        if (thisDayHistory.dailyExp.ContainsKey(expType))
        {
            pair.Toggle(true);
            pair.SetData(thisDayHistory.dailyExp[expType]);
        }
        else
        {
            pair.Toggle(false);
        }
    }

    IEnumerator AnimateRewards()
    {
        foreach (GUIExpNameValuePair v in AllExpLines.Where(x => x.Active))
        {
            v.FadeIn();
            while (!v.Visible) yield return null;
        }

        animatingRewards = false;
    }

    IEnumerator AnimateButton()
    {
        while (animatingLevel || animatingRewards) yield return null;
        btnNext.DOFade(1, objectFadeDuration).SetEase(Ease.Linear).OnComplete(() => btnNext.interactable = true);
    }

    // Helper functions
    float GetBarPercentForLevel(int level, bool usePrevExp)
    {
        float startXP = (Constants.Me.ExperienceLevelsThreshold.FirstOrDefault(x => x.Level == level)).LevelMinExp;
        float endXP = Constants.Me.ExperienceLevelsThreshold.Last().LevelMinExp;
        float result = 1;

        Constants.LevelsInfo info = (Constants.Me.ExperienceLevelsThreshold.FirstOrDefault(x => x.Level == level + 1));
        if (info != null)
        {
            endXP = info.LevelMinExp;
            result = usePrevExp ? Mathf.InverseLerp(startXP, endXP, prevExp) : Mathf.InverseLerp(startXP, endXP, currentExp);
        }

        return result;
    }

    void SetCurrentXP(float XP)
    {
        // Label reads XP over the next threshold's minimum; once XP is past the last threshold,
        // that last minimum is shown instead.
        Constants.LevelsInfo info = (Constants.Me.ExperienceLevelsThreshold.FirstOrDefault(x => x.LevelMinExp > XP));
        if (info == null)
        {
            info = Constants.Me.ExperienceLevelsThreshold.Last();
        }
        float endXP = info.LevelMinExp;
        tmpCurrentXP.SetText(XP.ToString("F0") + "/" + endXP.ToString("F0") + " " + Localization.Get("ui_xp"));
    }

    void SetCurrentSkillPoints (int oldLevel, int newLevel)
    {
        // Levels gained × SkillPointsRewardOnSkip; for 2 levels at 1 point each the label shows
        // "+2", and zero shows "0" without a sign.
        int val = (newLevel - oldLevel) * LanleTix.Singleton<SkillSystem>.Me.SkillPointsRewardOnSkip;
        txtSkillPointsValue.text = ((val > 0) ? "+" : string.Empty) + val;
    }

    void Update()
    {
        // Input is ignored until the level animation finishes; rewards may still be fading in when
        // AltClick closes the window.
        if (animatingLevel) return;

        if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK))
        {
            CloseWindow();
        }
    }

}
