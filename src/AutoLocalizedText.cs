/*
 * Extends the uGUI Text so it fills itself from an AutoLocalizationUtility and refills whenever
 * Localization reports a language change. Awake configures it once and subscribes Reload. Reload
 * configures at once if the object is active in the hierarchy; otherwise it sets a flag, and
 * OnEnable does the work later. Configuring passes the utility callbacks for text, font and font
 * size, along with casing, ID and before/after strings, then asks it to update. OnDestroy
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoLocalizedText : Text
{
    private int baseSize;
    [SerializeField]
    private string stringID = "no_id";
    [SerializeField]
    private AutoLocalizationUtility autoLoc = new AutoLocalizationUtility();
    [SerializeField]
    private string before = string.Empty;
    [SerializeField]
    private string after = string.Empty;
    [SerializeField]
    public CaseType CustomCasing;
    [SerializeField]
    public FontType GlobalFontType;

    private bool requiresReload;

    public string StringID
    {
        get
        {
            return this.autoLoc.StringID;
        }
        set
        {
            this.stringID = value;
            this.autoLoc.StringID = value;
        }
    }

    /// <summary>
    /// Captures fontSize on first read and keeps it, so each language change scales from the
    /// original size instead of compounding; e.g. base 20 with multiplier 1.5 gives 30, and a later
    /// 1.0 gives 20 again.
    /// </summary>
    public int BazeSize
    {
        get
        {
            if (baseSize == 0)
            {
                baseSize = this.fontSize;
            }
            return baseSize;
        }
    }

    protected override void Awake()
    {
        this.Start();
        Reload();

        Localization.OnLanguageChange += Reload;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Clearing the flag first means one enable applies only one deferred reload, however many
        // language changes arrived while inactive.
        if (requiresReload)
        {
            requiresReload = false;
            ReloadOnEnable();
        }
    }

    public void ReloadOnEnable()
    {
        this.autoLoc.SetTextValue = delegate(string newText)
        {
            this.text = newText;
        };

        if (FontsManager.Me != null && GlobalFontType != FontType.None)
        {
            SetNewFont();
        }

        this.autoLoc.CustomCasing = CustomCasing;

        // An empty serialized ID leaves the utility's current ID as it was.
        if (this.stringID.Length > 0)
        {
            this.StringID = this.stringID;
        }

        this.autoLoc.Before = before;
        this.autoLoc.After = after;

        this.autoLoc.UpdateText();
    }

    public void Reload(string language = "")
    {
        if (gameObject.activeInHierarchy == true)
        {
            ReloadOnEnable();
        }
        else
        {
            requiresReload = true;
        }
    }

    public void SetNewFont()
    {
        this.autoLoc.SetFont = delegate(string language)
        {
            this.font = FontsManager.Me.GetFont(language, GlobalFontType, gameObject);
        };
        this.autoLoc.SetFontSize = delegate(string language)
        {
            // The cast truncates toward zero, so 15 * 1.3 = 19.5 becomes 19.
            this.fontSize = (int)(BazeSize * FontsManager.Me.GetSizeMultiplier(language, GlobalFontType));
        };
    }

    /// <summary>
    /// Unsubscribing stops Localization from calling Reload on a destroyed component.
    /// </summary>
    protected override void OnDestroy()
    {
        this.autoLoc = null;
        Localization.OnLanguageChange -= Reload;
        base.OnDestroy();
    }
}
