using System.Collections.Generic;

/// <summary>
/// One entry of a save. The entry itself goes into the save's JSON; large data travels separately
/// as numbered binary blobs.
/// </summary>
public interface ISaveable
{
    /// <summary>
    /// Called after the whole save was read, to apply the entry to the game.
    /// </summary>
    void AfterLoad();

    /// <summary>
    /// Called before the entry is written.
    /// </summary>
    void BeforeSave();

    /// <summary>
    /// Returns false when the entry has no binary part; otherwise gives the blob and its id.
    /// </summary>
    bool BinaryData(out int id, out byte[] data);

    /// <summary>
    /// Picks the entry's blob by its id from all blobs of the save.
    /// </summary>
    void DeserializeBinary(Dictionary<int, byte[]> data);
}
