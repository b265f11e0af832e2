/*
 * Lets the player pick a folder for the own-music radio. The path field is checked against the
 * file system on every edit, with an error marker and the text color showing whether the folder
 * exists. LoadMusic hands an existing folder to the radio.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class GUIOptionsOwnMusic : MonoBehaviour
{
    public RadioOwnMusicMenager radio;
    public InputField PathWindow;
    public GameObject pathError;
    public GUISettingsStylesheet stylesheet;
    public string ActualPath;
    private void Start()
    {
        PathWindow.onValueChanged.AddListener(ChangeActualPath);
    }

    private void ChangeActualPath(string value)
    {
        ActualPath = value;
        if (!Directory.Exists(ActualPath))
        {
            // Toggling off then on re-activates the marker even when it is already shown, so its
            // enable handlers run again.
            pathError.SetActive(false);
            pathError.SetActive(true);
            PathWindow.textComponent.color = stylesheet.errorTextColor;
        }
        else
        {
            pathError.SetActive(false);
            PathWindow.textComponent.color = stylesheet.normalTextColor;
        }
    }

    public void LoadMusic()
    {
        if (Directory.Exists(ActualPath))
        {
            radio.ChangeFolder(PathWindow.text);
        }
    }
    public void SelectFolder()
    {
        ReturnToDefault();
    }

    public void ReturnToDefault()
    {
        PathWindow.text = radio.defaultPath;
        ActualPath = radio.defaultPath;
        LoadMusic();
    }
    private void OnEnable()
    {
        // Important
        radio = FindObjectOfType<RadioOwnMusicMenager>();
        // On the first enable Start has not run yet, so setting the text below does not pass
        // through ChangeActualPath; the path is copied directly instead.
        pathError.SetActive(false);
        PathWindow.textComponent.color = stylesheet.normalTextColor;
        ActualPath = radio.path;
        PathWindow.text = radio.path;
    }

    private void OnDisable()
    {

    }
}
