/*
 * Spawns or repositions a magic wand when the perk unlocks, through the handler that Start
 * subscribes.
 */
using UnityEngine;

public class FairyTouch : BasicPerk
{
    public GameObject MagicWand;
    public Vector3 MagicWandSpawnPos;

    private void Start()
    {
        OnPerkUnlock += CreateMagicWand;
    }

    public void CreateMagicWand()
    {
        var probableWand = FindObjectOfType<MagicWand>();
        if (probableWand != null)
        {
            // An existing wand is moved back to the spawn position only if the player is not
            // holding a wand.
            if ((Player.Me.ActiveMovable as MagicWand) == null)
            {
                probableWand.gameObject.transform.position = SkillSystem.GetPerk<FairyTouch>().MagicWandSpawnPos;
            }
        }
        else
        {
            // When no wand is found, a new one is instantiated from the prefab at
            // MagicWandSpawnPos.
            GameObject wand = Instantiate(MagicWand);
            wand.transform.position = MagicWandSpawnPos;
        }
    }
}
