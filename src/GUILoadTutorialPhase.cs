using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause-menu window listing the saves made at the start of each first-play tutorial phase, so a
/// phase can be played again.
/// </summary>
public class GUILoadTutorialPhase : MonoBehaviour
{
    /// <summary>
    /// Folder, under the save folder, where the tutorial writes a save at each phase start.
    /// </summary>
    public const string tutorialSavePath = "/FD";

    [SerializeField]
    private GUISaveLoadElement elementTemplate;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private Button loadButton;

    private readonly List<GUISaveLoadElement> spawnedElements = new List<GUISaveLoadElement>();

    private Action onClose;
    private Action onLoad;
    private string selectedFilePath = string.Empty;

    public static GUILoadTutorialPhase Me { get; private set; }

    public GUILoadTutorialPhase()
    {
        // Set on construction, as the window usually starts hidden and Awake would not run.
        Me = this;
    }

    public void Show(Action onClose, Action onLoad)
    {
        this.onClose = onClose;
        this.onLoad = onLoad;
        gameObject.SetActive(true);
        ReloadElements();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (onClose != null)
        {
            onClose();
        }
    }

    /// <summary>
    /// Loads the selected phase save; the menu's callbacks run before the load starts.
    /// </summary>
    public void Load()
    {
        if (selectedFilePath == string.Empty)
        {
            return;
        }

        string path = selectedFilePath;
        Hide();
        if (onLoad != null)
        {
            onLoad();
        }
        GameManager.Me.LoadGame(path, false);
    }

    private void ReloadElements()
    {
        foreach (GUISaveLoadElement element in spawnedElements)
        {
            Destroy(element.gameObject);
        }
        spawnedElements.Clear();
        selectedFilePath = string.Empty;

        // Oldest phase first, matching the order the phases are played.
        string[] files = SaveLoadManager.Me.GetSaveFiles(tutorialSavePath)
            .OrderBy(f => File.GetCreationTime(f))
            .ToArray();

        for (int i = 0; i < files.Length; i++)
        {
            string fileName = Path.GetFileNameWithoutExtension(files[i]);
            string directory = Path.GetDirectoryName(files[i]);
            string pathWithoutExtension = string.IsNullOrEmpty(directory) ? fileName : Path.Combine(directory, fileName);

            GUISaveLoadElement element = Instantiate(elementTemplate);
            element.SetData(fileName, pathWithoutExtension, File.GetLastWriteTime(files[i]), SaveLoadManager.Me.LoadSavesPic(pathWithoutExtension), i, Select);
            element.transform.SetParent(content, false);

            if (spawnedElements.Count > 0)
            {
                element.Previous = spawnedElements[spawnedElements.Count - 1];
                spawnedElements[spawnedElements.Count - 1].Next = element;
            }
            spawnedElements.Add(element);
        }
    }

    private void Select(GUISaveLoadElement element)
    {
        selectedFilePath = element.FilePath;
        foreach (GUISaveLoadElement spawned in spawnedElements)
        {
            spawned.SetSelected(spawned == element);
        }
    }

    private void Update()
    {
        if (loadButton != null)
        {
            loadButton.interactable = selectedFilePath != string.Empty;
        }

        if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH) || JoyfulInput.GetButtonDown("Cancel", InputLibraryType.BOTH))
        {
            Hide();
        }
    }
}
