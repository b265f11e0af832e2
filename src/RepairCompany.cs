/*
 * Asset holding one repair company's ID, logo, and the multipliers and limits read by repair
 * pricing, timing and wear.
 */
using System;
using UnityEngine;

[Serializable]
[CreateAssetMenu(fileName = "Company", menuName = "Company")]
public class RepairCompany : ScriptableObject
{
    public int ID;
    public string Name;
    public Texture Logo;
    public float PriceMultipler = 1f;
    public float RepairTimeMultipler = 1f;
    public int MaxRepairCount = 5;
    public float WearingRatioAfterRepair = 1f;
}
