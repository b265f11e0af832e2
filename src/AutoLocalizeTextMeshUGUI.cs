/*
 * Feeds localized text from an AutoLocalizationUtility into the sibling TextMeshProUGUI: Start
 * points the utility's text callback at the component and then asks it to refresh once.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class AutoLocalizeTextMeshUGUI : MonoBehaviour
{
    private TextMeshProUGUI text;
    private string stringID;

    public AutoLocalizationUtility autoLocalization = new AutoLocalizationUtility();

    public string StringID
    {
        get
        {
            return this.autoLocalization.StringID;
        }
        set
        {
            this.stringID = value;
            this.autoLocalization.StringID = value;
        }
    }

    void Start ()
    {
        text = GetComponent<TextMeshProUGUI>();
        autoLocalization.SetTextValue = delegate (string newText)
        {
                this.text.text = newText;
        };
        // Called after the callback is assigned, so the refreshed text has somewhere to be
        // written.
        autoLocalization.UpdateText();
    }
	
}
