/*
 * Fills the arrow switcher with one label per connected display, starting at "Display 1", when the
 * object starts, then redraws it. UpdateValue shows these labels as written only if
 * AvaiableResolutions is set.
 */
using UnityEngine;

[RequireComponent(typeof(GUISettingsArrows))]
public class GUISettingsArrowsDefaultMonitorAddon : MonoBehaviour
{
    private GUISettingsArrows guiSettingsArrows;

    private void Start()
    {
        guiSettingsArrows = GetComponent<GUISettingsArrows>();
        SetDisplays();
    }

    private void SetDisplays()
    {
        guiSettingsArrows.textValues = new string[Display.displays.Length];
        for (int i = 0; i < Display.displays.Length; i++)
        {
            guiSettingsArrows.textValues[i] = "Display " + (i + 1);
        }

        guiSettingsArrows.UpdateValue();
    }
}
