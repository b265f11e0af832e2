/*
 * Switches the simulation tick multiplier between the perk's slow-motion value and 1, depending on
 * the configured enter flag, and plays the matching sound. If the slow-motion perk is locked,
 * nothing changes.
 */
using System;
using UnityEngine;
using LanleTix;
using DarkTonic.MasterAudio;

public class SlowMotionStrategy : BaseContextStrategy {

    public float Context_IsEnterStrategy { get; set; }

    public SlowMotionStrategy() { }

    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback) {
        base.ExecuteContext(srcData, destData, strategy, callback);

        this.Context_IsEnterStrategy = base.GetPropertyValue(strategy, "Context_IsEnterStrategy");

        // The locked path still calls Initialize(true), the same call the unlocked path ends with.
        if(!SkillSystem.GetPerk<SlowMotion>().IsUnlock) {
            this.Initialize(true);
            return this;
        }

        if(this.IsEnterStrategy()) {
            StandsManager.Me.simTickTimeMultipler = PerksConstants.Me.SlowMotionMultipler;
            MasterAudio.PlaySound3DAtTransform("SloMoIn", null);
        }
        else {
            StandsManager.Me.simTickTimeMultipler = 1f;
            MasterAudio.PlaySound3DAtTransform("SloMoOut", null);
        }

        this.Initialize(true);
        return this;
    }

    public bool IsEnterStrategy() {

        // Only exactly 1 counts as entering. Any other value, such as 0, 2 or 0.5, restores normal
        // speed.
        return this.Context_IsEnterStrategy == 1;
    }
}
