/*
 * Fills a credits row: the left text is set as a localization string ID and the right text as
 * literal text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUICreditsRow : MonoBehaviour
{
    [SerializeField]
    private AutoLocalizedText leftText;
    [SerializeField]
    private Text rightText;

    public void SetContent(string left, string right)
    {
        leftText.StringID = left;
        rightText.text = right;
    }
}
