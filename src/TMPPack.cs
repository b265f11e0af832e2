/*
 * Keeps three TextMeshPro labels for the Latin, Chinese and Korean scripts showing the localized
 * string for TextID, with only the label matching the current language active. Awake can assign
 * each label's sans font from TMPCreator's asset packs, subscribes to
 * Localization.OnLanguageChange, and loads text for the current language. A language change that
 * arrives while the object is inactive is held in a flag until OnEnable. SetTextID and the public
 * Reload write the text into all three labels at once.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class TMPPack : MonoBehaviour
{
    public string TextID;
    public TextMeshProUGUI Latin, Chinese, Korean;

    /// <summary>
    /// Checks Latin, then Chinese, and otherwise returns Korean, even when Korean is inactive as
    /// well.
    /// </summary>
    public TextMeshProUGUI ActiveText { get { return Latin.gameObject.activeSelf ? Latin : Chinese.gameObject.activeSelf ? Chinese : Korean; } }
    public bool AutoReloadLocalization = true;
    public bool ResetFontsOnStart = true;
    /// <summary>
    /// Set by Reload(string) when the object is inactive in the hierarchy, then cleared and acted
    /// on in OnEnable.
    /// </summary>
    private bool reloadOnEnable = false;

    private void Awake()
    {
        if (ResetFontsOnStart)
            ResetFonts();

        if (AutoReloadLocalization)
            Localization.OnLanguageChange += Reload;

        ReloadLocalization(Localization.language);
    }

    private void OnEnable()
    {
        if(reloadOnEnable)
        {
            reloadOnEnable = false;
            ReloadLocalization(Localization.language);
        }
    }

    private void OnDestroy()
    {
        // Runs whether or not Awake subscribed, since removing a handler that was never added
        // leaves a C# event unchanged.
        Localization.OnLanguageChange -= Reload;
    }

    private void Reload(string lang)
    {
        if (gameObject.activeInHierarchy)
            ReloadLocalization(lang);
        else
            reloadOnEnable = true;
    }

    private void ReloadLocalization(string lang)
    {
        // Any language other than "Korean" or "Chinese" falls through to the Latin label.
        if(lang == "Korean")
        {
            if (!Korean.gameObject.activeSelf)
            {
                Korean.gameObject.SetActive(true);
                Chinese.gameObject.SetActive(false);
                Latin.gameObject.SetActive(false);
                // A label that was just activated gets its text one frame later; a label that was
                // already active gets it at once.
                LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(() => Korean.SetText(Localization.Get(TextID)));
            }
            else
            {
                Korean.SetText(Localization.Get(TextID));
            }
        }
        else if (lang == "Chinese")
        {
            if (!Chinese.gameObject.activeSelf)
            {
                Korean.gameObject.SetActive(false);
                Chinese.gameObject.SetActive(true);
                Latin.gameObject.SetActive(false);
                LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(() => Chinese.SetText(Localization.Get(TextID)));
            }
            else
            {
                Chinese.SetText(Localization.Get(TextID));
            }
        }
        else
        {
            if (!Latin.gameObject.activeSelf)
            {
                Korean.gameObject.SetActive(false);
                Chinese.gameObject.SetActive(false);
                Latin.gameObject.SetActive(true);
                LanleTix.Singleton<CoroutineManager>.Me.StartWaitForNextFrame(() => Latin.SetText(Localization.Get(TextID)));
            }
            else
            {
                Latin.SetText(Localization.Get(TextID));
            }
        }
    }

    [ContextMenu("Reload")]
    private void ReloadInEditor()
    {
        Latin.text = Localization.Get(TextID);
        Chinese.text = Localization.Get(TextID);
        Korean.text = Localization.Get(TextID);
    }

    public void SetTextID(string textID)
    {
        TextID = textID;
        // Fills all three labels, not only the active one.
        Reload();
    }

    public void SetColor(Color c)
    {
        Korean.color = c;
        Chinese.color = c;
        Latin.color = c;
    }

    public void Reload()
    {
        Latin.SetText(Localization.Get(TextID), true);
        Chinese.SetText(Localization.Get(TextID), true);
        Korean.SetText(Localization.Get(TextID), true);
    }

    [ContextMenu("Reset Fonts")]
    private void ResetFonts()
    {
        // Each language needs an AssetPacks entry. With none, FirstOrDefault returns null and
        // reading SansFont throws.
        Latin.font = TMPCreator.Me.AssetPacks.FirstOrDefault(x => x.Language == "Latin").SansFont;
        Chinese.font = TMPCreator.Me.AssetPacks.FirstOrDefault(x => x.Language == "Chinese").SansFont;
        Korean.font = TMPCreator.Me.AssetPacks.FirstOrDefault(x => x.Language == "Korean").SansFont;
    }
}
