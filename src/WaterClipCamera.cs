/*
 * Before each cull, this camera finds the cutting controller that uses it. It gives every other
 * controller with a renderer this controller's material, then restores its own controller's
 * material.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class WaterClipCamera : MonoBehaviour
{
    public static List<OnePlaneCuttingController> OnePlaneCuttingControllers = new List<OnePlaneCuttingController>();

    private Camera currentClipCamera;
    private OnePlaneCuttingController currentController;

    private void Awake()
    {
        currentClipCamera = GetComponent<Camera>();
    }

    private void OnPreCull()
    {
        #region Initing current controller

        // The match is cached once found; until a controller registers with this camera, every
        // cull searches again and then returns.
        if (currentController == null)
        {
            currentController =
                OnePlaneCuttingControllers.Find(value => value.clipCamera == currentClipCamera);
        }

        if (currentController == null)
        {
            return;
        }

        #endregion

        foreach (OnePlaneCuttingController controller in OnePlaneCuttingControllers)
        {
            if (controller.rend != null && controller.clipCamera != currentClipCamera)
            {
                controller.SetOtherMaterial(currentController);
            }
        }

        currentController.RevertMaterial();
    }
}
