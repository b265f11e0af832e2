using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Folder the radio plays the player's own music from; the choice is kept in PlayerPrefs.
/// </summary>
public class RadioOwnMusicMenager : MonoBehaviour
{
    private const string PathPref = "ownMusicPath";

    private readonly List<string> files = new List<string>();

    /// <summary>
    /// The user's music folder, or a Music folder in the game's data folder where there is none.
    /// </summary>
    public string defaultPath
    {
        get
        {
            string music = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            return string.IsNullOrEmpty(music) ? Path.Combine(Application.persistentDataPath, "Music") : music;
        }
    }

    /// <summary>
    /// The folder in use.
    /// </summary>
    public string path { get; private set; }

    /// <summary>
    /// Music files of the folder, sorted by name.
    /// </summary>
    public List<string> Files
    {
        get { return files; }
    }

    private void Awake()
    {
        path = PlayerPrefs.GetString(PathPref, defaultPath);
        Scan();
    }

    public void ChangeFolder(string newPath)
    {
        path = newPath;
        PlayerPrefs.SetString(PathPref, newPath);
        Scan();
    }

    private void Scan()
    {
        files.Clear();
        if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
        {
            return;
        }

        foreach (string file in Directory.GetFiles(path, "*.mp3"))
        {
            files.Add(file);
        }
        files.Sort(StringComparer.OrdinalIgnoreCase);
    }
}
