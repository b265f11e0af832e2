using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved state of the kitchen radio: on or off, the station and the track.
/// </summary>
public class RadioSave : ISaveable
{
    public bool turnedOn;
    public Radio.Mode mode;
    public int trackIndex;
    public int streamIndex;
    public int ownMusicIndex;

    public void AfterLoad()
    {
        Radio radio = Object.FindObjectOfType<Radio>();
        if (radio != null)
        {
            radio.Load(this);
        }
        else
        {
            Debug.LogError("LOAD: Missing Radio");
        }
    }

    public void BeforeSave()
    {
    }

    public bool BinaryData(out int id, out byte[] data)
    {
        id = int.MinValue;
        data = null;
        return false;
    }

    public void DeserializeBinary(Dictionary<int, byte[]> data)
    {
        // The radio keeps no binary data.
    }
}
