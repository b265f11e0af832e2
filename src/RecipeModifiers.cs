/*
 * Per-instance adjustments to a recipe run. Multipliers default to 1, the minimum-quality offset
 * defaults to 0, overtime is allowed, and both component flags are off. The constructor parameters
 * map one-to-one onto the fields in declaration order. Recipe treats a null modifiers object as
 * allowing overtime and leaving component scores and qualities unmodified.
 */
using System;

[Serializable]
public class RecipeModifiers
{
    public float profitModifier = 1;
    public float scoreModifier = 1;
    public float timeModifier = 1;
    public float fameModifierSuccess = 1;
    public float fameModifierFail  = 1;
    public float tipModifier = 1;
    public float minQualityModifier = 0;
    public bool overtime = true;
    /// <summary>
    /// When true, Recipe reduces component scores that fall below the fame-based minimum.
    /// </summary>
    public bool modifyComponentsScore = false;
    public bool modifyComponentsQualities = false;

    public RecipeModifiers(
        float profitM = 1, 
        float scoreM = 1, 
        float timeM = 1, 
        float fameMS = 1, 
        float fameMF = 1, 
        float tipM = 1, 
        float minQM = 0, 
        bool over = true,
        bool modComp = false,
        bool modQualities = false) {
        this.profitModifier = profitM;
        this.scoreModifier = scoreM;
        this.timeModifier = timeM;
        this.fameModifierSuccess = fameMS;
        this.fameModifierFail = fameMF;
        this.tipModifier = tipM;
        this.minQualityModifier = minQM;
        this.overtime = over;
        this.modifyComponentsScore = modComp;
        this.modifyComponentsQualities = modQualities;
    }
}
