/*
 * Base save record for movable objects. Set captures the global ID, transform, rigidbody
 * velocities, spawn point, asset ID and temperature. AfterLoad registers the ID, lets a subclass
 * recreate the object through AfterLoadMovable, then restores its physics state, ID and
 * spawn-point link. An optional binarySave payload travels separately, keyed by movableId, through
 * BinaryData and DeserializeBinary.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

public class MovableSave : ISaveable {

    [System.Serializable]
    public class BinarySave
    {

    }

    public int movableId;
    public Vector3 position;
    public Quaternion rotation;
    public Vector3 scale, velocity, angularVelocity;
    public float temperature;
    public bool temperatureReduction;

    [System.NonSerialized]
    [Newtonsoft.Json.JsonIgnore]
    protected BinarySave binarySave;

    /// <summary>
    /// -1 means none; because the spawn point is restored only when its ID is above 0, an ID of 0
    /// also counts as none.
    /// </summary>
    public int assetId = -1, spawnPointId = -1;

    public virtual MovableSave Set(IMovable movable)
    {
        movableId = movable.GlobalId;
        position = movable.gameObject.transform.position;
        rotation = movable.gameObject.transform.rotation;
        // lossyScale is the world-space scale, so it includes the parents' scaling.
        scale = movable.gameObject.transform.lossyScale;
        velocity = movable.PhysicsController.MoveRigidbody.velocity;
        angularVelocity = movable.PhysicsController.MoveRigidbody.angularVelocity;
        if(movable.OwnerSpawnPoint != null)
        {
            spawnPointId = movable.OwnerSpawnPoint.id;  
        }

        assetId = movable.AssetId;

        temperature = movable.PhysicsController.temperature;
        temperatureReduction = movable.PhysicsController.temperatureReduction;
        return this;
    }

    public void AfterLoad()
    {
        // The ID is registered before recreation, so it stays recorded even when recreation fails.
        SaveLoadManager.Me.globalIds.Add(movableId);
        var movable = AfterLoadMovable();
        if (movable != null)
        {
            movable.PhysicsController.MoveRigidbody.velocity = velocity;
            movable.PhysicsController.MoveRigidbody.angularVelocity = angularVelocity;
            movable.PhysicsController.temperature = temperature;
            movable.GlobalId = movableId;
            movable.LoadStart = true;
            // A saved spawn point that is missing, or is a tool of another type, only logs an
            // error; the movable stays loaded.
            if (spawnPointId > 0)
            {
                Tool spawnPoint = ToolsManager.Me.GetNonZeroTool(spawnPointId);

                if (spawnPoint != null && spawnPoint is SpawnPoint)
                {
                    ((SpawnPoint)spawnPoint).RegisterMovable(movable, false, false);
                }
                else
                {
                    Debug.LogError("LOAD: Missing MovableSpawnPoint " + movableId + " " + spawnPointId);
                }
            }
        }
    }


    /// <summary>
    /// Subclasses override this to build the object; returning null skips all restoring in
    /// AfterLoad.
    /// </summary>
    public virtual IMovable AfterLoadMovable()
    {
        return null;
    }

    public void BeforeSave()
    {
    }

    public bool BinaryData(out int id, out byte[] data)
    {
        // With no payload it reports false with id int.MinValue, so nothing is written for this
        // movable.
        if (binarySave != null)
        {
            data = LanleTix.Utils.ObjectToByteArray(binarySave);
            id = movableId;
            return true;
        }
        data = null;
        id = int.MinValue;
        return false;
    }

    public virtual void DeserializeBinary(Dictionary<int, byte[]> data)
    {
        byte[] newData = null;
        // When no entry exists for this movableId, binarySave keeps its current value.
        if (data.TryGetValue(movableId, out newData))
        {
            binarySave = LanleTix.Utils.ByteArrayToObject<BinarySave>(newData);
        }
    }
}
