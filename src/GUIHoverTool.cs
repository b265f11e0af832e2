/*
 * Hover panel for a tool: each Show overload activates the panel, writes the name, sets or hides
 * the icon and records what it displays. Update hides the panel once that record compares equal to
 * null.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows tool information (name, icon etc.)
/// </summary>
public class GUIHoverTool : MonoBehaviour
{
    public bool IsShown => gameObject.activeSelf;

    public GUITutorialLabel toolTutorial;
    public Text toolName;
    public Image toolIcon;
    
    private Clickable displayed;

    public void Show(MovableTool tool)
    {
        gameObject.SetActive(true);

        (toolName as AutoLocalizedText).StringID = "tool_" + tool.id;
        (toolName as AutoLocalizedText).Reload();

        Sprite icon, posIcon;
        PresentationUtils.GetIcon(tool, out icon, out posIcon);

        toolIcon.enabled = true;
        toolIcon.sprite = icon;

        displayed = tool;
    }

        public void Show(DummyMovable dummy)
        {
            gameObject.SetActive(true);
            
            toolName.text = Localization.Get(dummy);

            // Dummies get no icon; switching the image off keeps a previous tool's sprite from
            // showing.
            toolIcon.enabled = false;

            displayed = dummy;
        }

    private void Update()
    {
        if (displayed == null)
        {
            Hide();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
