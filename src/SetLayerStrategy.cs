/*
 * Reads a layer id for the source and for the destination from the strategy's properties, runs the
 * callback and marks itself initialized. It then assigns the layers and completes the strategy at
 * once, so it has no per-frame work.
 */
using System;
using UnityEngine;
using LanleTix;

public class SetLayerStrategy : BaseContextStrategy {

    public float Context_srcIDlayer { get; set; }
    public float Context_destIDlayer { get; set; }

    public SetLayerStrategy() { }

    public override BaseContextStrategy ExecuteContext(
        ContextObjectData srcData,
        ContextObjectData destData,
        ContextStrategies strategy,
        System.Action callback = null) {

        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_srcIDlayer = base.GetPropertyValue(strategy, "Context_srcIDlayer");
        Context_destIDlayer = base.GetPropertyValue(strategy, "Context_destIDlayer");

		if(callback != null) {
			callback.Invoke();
		}
		this.IsInitialized = true;	


        // The value -1 leaves that object's layer unchanged. Other values are cast to int, so 8.7
        // becomes layer 8.
        if(Context_srcIDlayer != -1) {
          srcData.gameObject.layer = (int)Context_srcIDlayer;
        }

        if(Context_destIDlayer != -1) {
          destData.gameObject.layer = (int)Context_destIDlayer;
        }
        strategy.Complete();
      

        return this;
    }
}
