/*
 * Records which fires are burning, together with each one's particle playback time, and replays
 * them through FireManager after a load. FireSaveCell pairs a fire ID with that time. The save
 * carries no binary data.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FireSaveCell
{
    [SerializeField]
    public int id;

    [SerializeField]
    public float duration;

    public FireSaveCell(int _id, float _duration)
    {
        id = _id;
        duration = _duration;
    }
}

public class FireSave : ISaveable
{
    [SerializeField]
    public List<FireSaveCell> workingFires = new List<FireSaveCell>();
    
    public FireSave(List<Fire> fires)
    {
        // A null list gives a save with no fires.
        if(fires == null)
        {
            return;
        }
        foreach (var item in fires)
        {
            if (item == null)
            {
                continue;
            }
            // Null and non-burning fires are left out, so only active fires are replayed.
            if (item.IsBurning == true)
            {
                // The particle system's current playback time is stored as the duration.
                workingFires.Add(new FireSaveCell(item.ID, item.Particle.time));
            }
        }
    }

    public void AfterLoad()
    {
        foreach (var item in workingFires)
        {
            // Each saved fire is restarted by ID with its stored time.
            FireManager.Me.PlayFire(item.id, item.duration);
        }
    }

    public bool BinaryData(out int id, out byte[] data)
    {
        data = null;
        id = int.MinValue;
        return false;
    }

    public void DeserializeBinary(Dictionary<int, byte[]> data)
    {
    }

    public void BeforeSave()
    {
    }
}
