/*
 * Scales the global mouse sensitivity by a configured multiplier, then completes immediately after
 * running the callback.
 */
using System;
using UnityEngine;

public class SetMouseSensitivity : BaseContextStrategy {

    public float Context_SensitivityMultipler { get; set; }

    public SetMouseSensitivity() { }

    public override BaseContextStrategy ExecuteContext(
        ContextObjectData srcData,
        ContextObjectData destData,
        ContextStrategies strategy,
        System.Action callback = null) {

        base.ExecuteContext(srcData, destData, strategy, callback);

        this.Context_SensitivityMultipler = base.GetPropertyValue(strategy, "Context_SensitivityMultipler");

		if(callback != null) {
			callback.Invoke();
		}
		this.IsInitialized = true;	

        // The multiplier is applied to the current value, so runs compound: 2 followed by 0.5
        // restores the original, and 0 leaves it at zero for every later multiplier.
        KitchenInput.Me.mouseSensitivity = KitchenInput.Me.mouseSensitivity * this.Context_SensitivityMultipler;
        strategy.Complete();
      

        return this;
    }
}
