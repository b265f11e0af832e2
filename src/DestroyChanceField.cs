/*
 * A serializable pairing of a DestructibleBase state with a chance, whose Inspector slider is
 * limited to 0–100.
 */
using UnityEngine;

[System.Serializable]
public class DestroyChanceField
{
    [SerializeField] public DestructibleBase.States On;
    [Range(0, 100)] public float Chance;

    public DestroyChanceField(DestructibleBase.States state, float newChance)
    {
        On = state;
        Chance = newChance;
    }


}
