/*
 * Adds a container's virtual product stats and fluid temperature to the fields MovableSave already
 * saves. On load it asks StandsManager to create the container again and restores both values. Set
 * leaves the two fields unset when the movable is not a Container.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContainerSave : MovableSave
{
    public List<ProductPartStats> VirtualProducts;

    public float fluidsTemp;

    public override MovableSave Set(IMovable movable)
    {
        base.Set(movable);
        var container = movable as Container;
        if (container == null)
        {
            return this;
        }

        // Assigning the list keeps a reference to the container's own list, not a copy.
        VirtualProducts = container.virtualProductPartStats;
        fluidsTemp = container.FluidsTemperature;

        return this;
    }

    public override IMovable AfterLoadMovable()
    {
        var container = LanleTix.Singleton<StandsManager>.Me.CreateContainer(assetId, position, rotation, false, false);
        if (container == null)
        {
            Debug.LogErrorFormat("Missing container {0} - {1} during loading.", movableId, assetId);
            // Returning null makes MovableSave.AfterLoad skip restoring velocities, temperature
            // and the spawn point.
            return container;
        }

        container.OnCreate(null);
        // A missing list becomes empty, so the loop below and the container never see null.
        if (VirtualProducts == null)
        {
            VirtualProducts = new List<ProductPartStats>();
        }

        container.virtualProductPartStats = VirtualProducts;

        // Water physics are set first, then each saved part gets its thermal area loaded with 0
        // and its water visuals refreshed, and the fluid temperature is set last.
        container.ChangeWaterPhysicals();
        foreach (var item in container.virtualProductPartStats)
        {
            item.thermalGoodness.LoadArea(0);
            container.ChangeWaterVisuals(item);
        }


        container.SetFluidsTemperature(fluidsTemp);

        return container;
    }
}
