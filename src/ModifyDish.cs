/*
 * Event action that attaches score, time, fame, tip and profit modifiers to the assigned dish. It
 * waits until a recipe is assigned, writes one RecipeModifiers onto it and finishes.
 */
using UnityEngine;

public class ModifyDish:BaseCsimEventAction
{
    public float F_profitModifier;
    public float F_scoreModifier;
    public float F_timeModifier;
    public float F_fameModifierS;
    public float F_fameModifierF;
    public float F_tipModifier;
    public float F_minQualityModifier;
    public float F_over;

    public float F_modComponents;
    public float F_modQualities;
    /// <summary>
    /// The defaults are neutral: multipliers are 1 and flags are 0. Initialize overwrites every one
    /// of them from event data.
    /// </summary>
    public ModifyDish()
    {
        F_profitModifier = 1f;
        F_scoreModifier = 1f;
        F_timeModifier = 1f;
        F_fameModifierS = 1f;
        F_fameModifierF = 1f;
        F_tipModifier = 1f;
        F_minQualityModifier = 0f;
        F_over = 1f;
        F_modQualities = 0f;
        F_modComponents = 0f;
        needsRecipe = true;
    }
    public override void Initialize(CsimEventAction cEvent)
    {
        base.Initialize(cEvent);

        F_profitModifier = cEvent.GetFloatPropertyValue("F_profitModifier");
        F_scoreModifier = cEvent.GetFloatPropertyValue("F_scoreModifier");
        F_timeModifier = cEvent.GetFloatPropertyValue("F_timeModifier");
        F_fameModifierS = cEvent.GetFloatPropertyValue("F_fameModifierS");
        F_fameModifierF = cEvent.GetFloatPropertyValue("F_fameModifierF");
        F_tipModifier = cEvent.GetFloatPropertyValue("F_tipModifier");
        F_minQualityModifier = cEvent.GetFloatPropertyValue("F_minQualityModifier");
        F_over = cEvent.GetFloatPropertyValue("F_over");
        F_modQualities = cEvent.GetFloatPropertyValue("F_modQualities");
        F_modComponents = cEvent.GetFloatPropertyValue("F_modComponents");
    }

    /// <summary>
    /// The base Update is replaced so that EndAction, which dereferences assignedRecipe, runs only
    /// once a recipe has been assigned.
    /// </summary>
    public override void Update(float pTime)
    {
        if (initialized)
        {
            if (!IsFinished)
            {
                if (assignedRecipe != null)
                    EndAction();
            }
        }
    }

    public override void EndAction()
    {
       // The three flag fields become booleans by sign: 0.5 gives true, while 0 or a negative
       // value gives false. Any earlier modifiers on the RecipeStart are replaced.
       assignedRecipe.modifiers = new RecipeModifiers(F_profitModifier, F_scoreModifier, F_timeModifier, F_fameModifierS, F_fameModifierF, F_tipModifier, F_minQualityModifier, F_over > 0, F_modComponents > 0, F_modQualities > 0);

       IsFinished = true;
       base.EndAction();
    }
}
