/*
 * Writes the shared score as JSON to Game.dat under persistentDataPath and reads it back. If the
 * file is absent, Load leaves the current score unchanged.
 */
using UnityEngine;
using System.IO;

namespace BELLATIX
{
internal class SaveLoadData
{
    public static void Save()
    {
        string json = JsonUtility.ToJson(DartsGameMenager.score);
        File.WriteAllText(Application.persistentDataPath + "/Game.dat", json);
    }

    public static void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/Game.dat"))
        {
            string json = File.ReadAllText(Application.persistentDataPath + "/Game.dat");

            DartsGameMenager.score = JsonUtility.FromJson<DartsScoreSave>(json);
        }
    }
}
}
