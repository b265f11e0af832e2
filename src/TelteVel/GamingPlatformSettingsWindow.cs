/*
 * An editor window, opened from the Gaming Platforms menu, that edits the license key and save
 * file name directly on the shared settings asset. Each OnGUI pass writes the field values back,
 * then saves the asset only when a field changed.
 */
using System.IO;
using UnityEngine;
using UnityEditor;

namespace TelteVel
{
    public class GamingPlatformSettingsWindow : EditorWindow
    {
        [MenuItem("Gaming Platforms/Settings")]
        public static void ShowWindow()
        {
            // Returns early when a window is already open, so the menu item then does nothing.
            if (EditorWindow.HasOpenInstances<GamingPlatformSettingsWindow>()) return;
            EditorWindow window = EditorWindow.GetWindow<GamingPlatformSettingsWindow>(false, "Gaming Platform Setttings", true);
            window.minSize = new Vector2(250.0f, 300.0f);
        }

        private void OnEnable()
        {

        }

        private void OnGUI()
        {
            // Requires the settings asset to load; if Instance is null, this line throws on every
            // GUI pass.
            GamingPlatformSettings.Instance.LicenseKey = EditorGUILayout.TextField(new GUIContent { text = "Google License Key", tooltip = "GooglePlayConsole > Narzędzia dla programistów > Usługi i Interfejsy API > Licencjonowanie i rozliczanie w ramach aplikacji" }, GamingPlatformSettings.Instance.LicenseKey);
            GamingPlatformSettings.Instance.FileNameWithGameSaveDescriptions = EditorGUILayout.TextField("Game Save File Name", GamingPlatformSettings.Instance.FileNameWithGameSaveDescriptions);

            SaveObject();
        }

        /// <summary>
        /// Saves the current state of the gaming platform settings object.
        /// </summary>
        private void SaveObject()
        {
            // The text fields above set GUI.changed, so assets are saved only after an edit, not
            // on every repaint.
            if (GUI.changed)
            {
                EditorUtility.SetDirty(GamingPlatformSettings.Instance);
                AssetDatabase.SaveAssets();
            }
        }
    }
}
