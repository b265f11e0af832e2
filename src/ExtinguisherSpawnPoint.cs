/*
 * ExtinguisherSpawnPoint is a spawn point that holds one extinguisher. It creates one at
 * spawnPointForSpawn on Start and again each new day, but only while its slot is empty. The player
 * can hang back an inactive extinguisher they carry, or take the stored one with empty hands; each
 * action plays its own sound.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class ExtinguisherSpawnPoint : SpawnPoint
{
    [Header("ExtinguisherSpawnPoint")]
    public Transform spawnPointForSpawn;

    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        // Highlights only while the player carries an inactive extinguisher that CheckDestination
        // accepts here.
        if (Player.Me.ActiveMovable is Extinguisher && CheckDestination(Player.Me.ActiveMovable, (SpawnPoint)this, false) && !((Extinguisher)Player.Me.ActiveMovable).Active)
            base.OnHover(over, beforeClick, lookForRange: lookForRange);
    }

    public override void OnLeftClick()
    {
        if (Player.Me.ActiveMovable is Extinguisher)
        {
            if (!((Extinguisher)Player.Me.ActiveMovable).Active)
            {
                base.OnLeftClick();
                MasterAudio.PlaySound("ExtinguisherPut");
            }
        }
        else if (spawn != null && Player.Me.ActiveMovable == null)
        {
            base.OnLeftClick();
            MasterAudio.PlaySound("ExtinguisherPick");
        }
    }

    public override void Start()
    {
        base.Start();

        SpawnExtinguisher();
        // Unsubscribed in OnDestroy.
        GameManager.Me.OnNextDay += SpawnExtinguisher;
    }
    void SpawnExtinguisher()
    {
        if(spawn == null)
        {
            try
            {
                IMovable movable = ToolsManager.Me.CreateAsset(9, spawnPointForSpawn.transform.position, spawnPointForSpawn.transform.rotation, AssetBundleType.DUMMY);
                RegisterMovable(movable);

                // Made kinematic so the new extinguisher rests at the point instead of falling.
                movable.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            }
            catch (System.Exception exception)
            {
                // A failed load is only logged; the next day's call tries again while spawn is
                // still null.
                Debug.LogErrorFormat("Extinguisher error loading asset - {0}", this.gameObject);
                Debug.LogException(exception);
            }
        }
    }

    void OnDestroy()
    {
        GameManager.Me.OnNextDay -= SpawnExtinguisher;
    }

    [ContextMenu("Show me your power")]
    public void ShoweSpawn()
    {
        Debug.LogError(spawn);
    }
}
