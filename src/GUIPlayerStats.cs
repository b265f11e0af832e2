/*
 * Shows the player's money, fame level and experience level as text, plus a fame bar and an
 * experience bar, and keeps them in step with PlayerStats.Me. Each frame Update compares the
 * cached values against the player stats and rewrites only what changed. The property setters both
 * store the value and redraw their label. Each bar is filled with the range from the current
 * level's threshold up to the next one. Start resets both level labels to zero before the first
 * Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIPlayerStats : MonoBehaviour {

    #region Serialized fields

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text moneyText;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text fameText;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private Text expText;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private GUIRangeProgressBar fameBar;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private GUIRangeProgressBar expBar;
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CS0649", Justification = "Assigned using unity inspector")]
    [SerializeField]
    private CanvasGroup canvasGroup;

    /// <summary>
    /// Starts at float.MinValue so the first Update always finds a difference and writes the money
    /// text.
    /// </summary>
    private float _moneyCount = float.MinValue;
    private int _fameLvl;
    private int _expLvl;
    public int ExperienceLevel {
        get { return _expLvl; }
        set {
            _expLvl = value;
            // The setter also redraws the label, so assigning the same value still rebuilds the
            // string.
            expText.text = Localization.Get("exp_lvl").ToUpper() + ": " + _expLvl;
        }
    }

    /// <summary>
    /// Both start at -1, which forces both bars to be filled on the first Update.
    /// </summary>
    int expPoints = -1;
    int famePoints = -1;
    public bool ShouldBeHidden {
        get {
            // Returns false in every case, so Update always sets the canvas alpha to 1.
            return false;
        }
    }

    #endregion

    #region Get Features From PlayerStats

    private float Cash {
        get { return _moneyCount; }
        set {
            _moneyCount = value;
            // "F2" gives two decimals, for example 12.5 becomes "12.50".
            moneyText.text = _moneyCount.ToString("F2");
        }
    }

    private int FameLevel {
        get {
            return _fameLvl;
        }
        set {
            _fameLvl = value;
            fameText.text = Localization.Get("fame_lvl").ToUpper() + ": " + _fameLvl;
        }
    }

    #endregion

    private void Start() {
        // Goes through the setters so the labels show level 0 before any stats are read.
        ExperienceLevel = 0;
        FameLevel = 0;
    }

    private void Update() {
        if (ShouldBeHidden) {
            canvasGroup.alpha = 0;
            return;
        } else {
            canvasGroup.alpha = 1;
        }

        bool renewFame = false;
        bool renewExp = false;

        if (PlayerStats.Me.Cash != Cash)
            Cash = PlayerStats.Me.Cash;

        // A level change also refills the fame bar, because the bar's range depends on the level.
        if (PlayerStats.Me.fameLevel != FameLevel) {
            FameLevel = PlayerStats.Me.fameLevel;
            renewFame = true;
        }

        if (PlayerStats.Me.fame != famePoints) {
            famePoints = PlayerStats.Me.fame;
            renewFame = true;
        }

        if (PlayerStats.Me.experience != expPoints) {
            expPoints = PlayerStats.Me.experience;
            renewExp = true;
        }

        if (renewFame) {
            FameInfo info = Constants.Me.GetFameLevelInfo(FameLevel);
            FameInfo nextInfo = Constants.Me.GetFameLevelInfo(FameLevel + 1);
            
            int min = info.minFame;
            // With no next fame level, max equals min and GUIRangeProgressBar.Fill treats the
            // range as full.
            int max = nextInfo != null ? nextInfo.minFame : min;

            fameBar.Fill(min, max, famePoints);
        }

        if (renewExp) {
            // The bar spans from this level's minimum experience to the next level's minimum.
            ExperienceLevel = PlayerStats.Me.expLevel;
            int min = Constants.Me.GetExperienceForLevel(ExperienceLevel);
            // At the top level, max equals min, and the range bar then shows full.
            int max = PlayerStats.Me.IsAtMaxLevel ? min : Constants.Me.GetExperienceForLevel(ExperienceLevel + 1);

            expBar.Fill(min, max, expPoints);
        }
    }
}
