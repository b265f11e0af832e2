using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The player's internet radio stations, kept in a text file in the game's data folder (one
/// station a line: address, a tab, name).
/// </summary>
public class RadioInternetMenager : MonoBehaviour
{
    private const string FileName = "radioStreams.txt";

    public string[] StreamsPath = new string[0];
    public string[] StreamsNames = new string[0];

    private static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    private void Awake()
    {
        LoadStreamsFromFile();
    }

    public void SaveStreamsToFile()
    {
        List<string> lines = new List<string>();
        for (int i = 0; i < StreamsPath.Length; i++)
        {
            string name = i < StreamsNames.Length ? StreamsNames[i] : string.Empty;
            lines.Add(OneLine(StreamsPath[i]) + "\t" + OneLine(name));
        }

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines.ToArray());
        }
        catch (IOException e)
        {
            Debug.LogError("Radio streams not saved: " + e.Message);
        }
    }

    private void LoadStreamsFromFile()
    {
        if (!File.Exists(FilePath))
        {
            return;
        }

        List<string> paths = new List<string>();
        List<string> names = new List<string>();
        foreach (string line in File.ReadAllLines(FilePath))
        {
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] parts = line.Split('\t');
            paths.Add(parts[0]);
            names.Add(parts.Length > 1 ? parts[1] : parts[0]);
        }
        StreamsPath = paths.ToArray();
        StreamsNames = names.ToArray();
    }

    /// <summary>
    /// Tabs and line breaks would split the entry, so they become spaces.
    /// </summary>
    private static string OneLine(string text)
    {
        return (text ?? string.Empty).Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
    }
}
