/*
 * Leaves hologram mode for the source product. It restores the product's material, solid
 * colliders, Ingredient layer and the camera pose, and parents the product under the destination.
 * Joint bones get the same collider and layer treatment and are unparented. Then the player either
 * picks the product up again or, when ExitViaSetProduct is set, the bones are frozen and the
 * product is attached to the destination Container. Finally the callback runs and the strategy
 * completes.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;
using LanleTix;

public class ExitHologramObjectStrategy : BaseContextStrategy
{
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData,
        ContextObjectData destData, ContextStrategies strategy = null, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        HologramManager.Me.ProductRenderer.material = HologramManager.Me.ProductMaterial;
        srcData.gameObject.GetComponentInChildren<Collider>().isTrigger = false;
        // Destroys the trigger object that HologramManager keeps for the product.
        Destroy(HologramManager.Me.ProductTrigger);

        HologramObjectStrategy.SetLayerRecursively(srcData.transform, LayerMask.NameToLayer("Ingredient"));

        var jointCorrections = srcData.GetComponent<JointCorrections>();

        Player.Me.CameraPoint.transform.localPosition = HologramManager.Me.StartCameraPosition;
        Player.Me.CameraPoint.transform.localRotation = HologramManager.Me.StartCameraRotation;

        // Parented before the two paths below split, so both start with the product under the
        // destination.
        srcData.gameObject.transform.SetParent(destData.transform);

        if (jointCorrections != null)
        {
            foreach (var jointGameObject in jointCorrections.Bones)
            {
                jointGameObject.GetComponentInChildren<Collider>().isTrigger = false;
                HologramObjectStrategy.SetLayerRecursively(jointGameObject.transform,
                    LayerMask.NameToLayer("Ingredient"));
                // Bones are moved to the scene root only after their collider and layer are
                // restored.
                jointGameObject.transform.SetParent(null);
            }
        }

        if (!HologramManager.Me.ExitViaSetProduct)
        {
            ActionsManager.Me.Pick(srcData.GetComponent<IMovable>(), null, null, true, false);
            //При взятии продукта в руки делается ротбадишип не кинематическим,
            //если сразу делать его кинематическим, то последующий пик не отработает, т.к. en на таком объекте выкинет
            try
            {
                // If the Rigidbody is missing, the exception is caught so the exit still
                // completes.
                srcData.gameObject.GetComponent<Rigidbody>().isKinematic = false;
            }
            catch (Exception)
            {
            }
        }
        else
        {
            if (jointCorrections != null)
            {
                foreach (var jointRigidbodies in jointCorrections.BonesRigidbodies)
                {
                    jointRigidbodies.isKinematic = true;
                }
            }
            
            destData.GetComponent<Container>().MovableAttached(srcData.GetComponent<IMovable>());
            // Cleared so the next exit takes the pick path unless the flag is set again.
            HologramManager.Me.ExitViaSetProduct = false;
        }
        

        callback?.Invoke();
        IsInitialized = true;
        strategy.Complete();
        return this;
    }
}
