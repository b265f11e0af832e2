/*
 * Heat trigger for a water surface whose box colliders grow with the fluid level. Heat comes from
 * the heat trigger under the attached container when there is one. Thermal goodness comes from the
 * owning container's fluids while it holds any. Exits by product parts that the attached fluid
 * container still holds are ignored. Start records the first box's height as the base, and
 * UpdateWaterHeatTriggerHeight resizes the boxes, or scales the transform when there are none.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class WaterHeatTrigger : ContainerHeatTrigger
{
    public WaterSurface waterSurface;
    private float startingColliderHeight = 0.025f;

    public override float Heat
    {
        get
        {
            if (containerAttached != null && containerAttached.PhysicsController.CurrentHeatTrigger != null)
            {
                return containerAttached.PhysicsController.CurrentHeatTrigger.Heat;
            }

            return base.Heat;
        }
    }

    public override GoodnesType ThermalGoodnesType
    {
        get
        {
            if (waterSurface.ownerContainer.IsAnyFluid)
            {
                return waterSurface.ownerContainer.FluidsGoodnesType;
            }

            return base.ThermalGoodnesType;
        }
    }

    public override void OnTriggerExit(Collider c)
    {
        if (containerAttached != null && containerAttached.IsAnyFluid)
        {
            ProductPart part = MovableBackup.TryGetComponent<ProductPart>(c.gameObject);
            if (part != null)
            {
                if (containerAttached.parts.Contains(part))
                {
                    return;
                }
            }
        }

        base.OnTriggerExit(c);
    }

    private void Start()
    {
        // Takes every BoxCollider on this object, trigger or not.
        triggers = new List<Collider>(GetComponents<BoxCollider>());
        if (Triggers.Count > 0)
        {
            BoxCollider boxTrigger = (BoxCollider)Triggers.First();
            startingColliderHeight = boxTrigger.size.y;
        }
        UpdateWaterHeatTriggerHeight();
    }

    public void UpdateWaterHeatTriggerHeight()
    {
        float fluidHeight = waterSurface.Active ? waterSurface.GetHeight() : 0f;

        if (Triggers.Count > 0)
        {
            foreach (BoxCollider boxTrigger in Triggers)
            {
                if (boxTrigger != null)
                {
                    Vector3 size = boxTrigger.size;
                    Vector3 center = boxTrigger.center;
                    // Example: base 0.025 and fluid height 0.1 give size.y 0.125 and center.y
                    // 0.05, so the box spans -0.0125 to 0.1125.
                    size.y = Mathf.Abs(fluidHeight + startingColliderHeight);
                    center.y = Mathf.Abs(fluidHeight / 2);

                    boxTrigger.size = size;
                    boxTrigger.center = center;
                }
            }
        }
        else
        {
            // With no boxes, the Y scale follows the fluid only above 0.01, so a near-empty
            // surface keeps the last scale instead of collapsing to zero.
            if (Mathf.Abs(fluidHeight) > 0.0100f)
            {
                transform.localScale = new Vector3(transform.localScale.x, fluidHeight, transform.localScale.z);
            }
        }
    }
}
