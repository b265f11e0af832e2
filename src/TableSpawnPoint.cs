/*
 * Receives items set down on a table: after the base class registers an item it may play a
 * placement sound, then clears spawn so the point keeps no reference to the item. Sounds play only
 * for the Cupboard table type; PlaySound looks up the item's type in SoundActions, whose static
 * lambdas choose a MasterAudio group by subtype, id or flag. A click first asks ActionsManager to
 * predict a collision for the item at the player's main spawn point and drops it only on a false
 * result. MoveOffset puts a moving item at the hovered hit point, raised by half its renderer
 * height.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

/// <summary>
/// Тут обработка положения изделия, как только положено на тайл
/// </summary>
public class TableSpawnPoint : SpawnPoint
{
    public TableType tableType;


    [Header("Sounds")]
    public bool SoundIsBlocked;

    private const int id_paellaPan = 16;
    private const int id_genericPan = 0;
    private const int id_grillPan = 3;
    private const int id_smallPot = 1;
    private const int id_bigPot = 18;
    private const int id_bakeTray = 11;
    private const int id_cuttingBoard = 21;
    private const int id_basket = 14;
    private const int id_gas = 10;
    private const int id_extingusiher = 9;
    private const int id_television = 916;
    private const int id_handBlender = 13;

    /// <summary>
    /// Built per instance from static delegates, which C# initializes before any instance
    /// initializer runs, so their later place in the class does not matter.
    /// </summary>
    public Dictionary<Type, Action<IMovable>> SoundActions = new Dictionary<Type, Action<IMovable>>
    {
        { typeof(Container), ContainerSound },
        { typeof(BurnPart), BurnPartSound },
        { typeof(DummyMovable), DummyMovableSound },
        { typeof(Sponge), SpongeSound },
        { typeof(InfiniteFluidProduct), InfiniteFluidProductSound },
        { typeof(ProductPart), ProductPartSound }
    };

    public enum TableType
    {
        None = 0 ,
        Cupboard = 1
    }

    public override void RegisterMovable(IMovable toRegister, bool copy, bool pay)
    {
        base.RegisterMovable(toRegister, copy, pay);
        
        PlaySound(toRegister);


        spawn = null;
    }

    public override Vector3 MoveOffset(IMovable movable)
    {
        // Offset from this point to the surface point under the cursor; its height is then
        // replaced so the item sits above the table rather than at the hit point.
        Vector3 moveOffset = -(transform.position -
                               Singleton<KitchenInput>.Me.hoveredHitPoint);
        Renderer r = movable.PhysicsController.CurrentRenderer;
        if (r == null)
        {
            moveOffset.y = 0.1f;
        }
        else
        {
            // Example: a renderer whose bounds.extents.y is 0.2 gives y 0.3, half its height plus
            // a 0.1 margin; without a renderer only the margin is used.
            moveOffset.y = r.bounds.extents.y + 0.1f;
        }

        return transform.InverseTransformDirection(moveOffset);
    }

    public override void OnLeftClick()
    {
        IMovable what = Player.Me.MainSpawnPoint.spawn;
        // The result comes back through the callback; only a false result lets the item's OnDrop
        // run before the base click.
        Singleton<ActionsManager>.Me.PredictCollision (what, this, value =>
        {
            if (value == false)
            {
                // what is null when the player holds nothing at the main spawn point, and then
                // only the base click runs.
                if (what != null)
                    what.OnDrop(this);

                base.OnLeftClick();
            }
        });
    }


    //---------------------------Sounds Block-------------------------------//
    void PlaySound(IMovable im)
    {
        if (SoundIsBlocked)
        {
            return;
        }

        //Вызывает нужный звук в зависимости от типа тайла
        switch (tableType)
        {
            case TableType.Cupboard:
                var types = SoundActions.Keys.ToArray();

                foreach (var type in types)
                {

                    // Every key the item's type equals or derives from runs its action, so one
                    // item could play more than one sound if its type matches several keys.
                    if (im.GetType().IsSubclassOf(type) || im.GetType().Equals(type))
                    {
                        SoundActions[type](im);
                    }
                }
                break;
        }
    }

    static Action<IMovable> ContainerSound = (im) =>
    {
        Container tool = im as Container;

        // Breakable containers get the plate sound whatever their id.
        if (tool.PhysicsController.CanBreak)
        {
            MasterAudio.PlaySound3DAtTransform("PlateOnTable", tool.transform, 1f, null, 0.07f);
        }
        else
        {
            // Non-breakable containers are told apart by id; the three pan cases share the
            // PanOnTable group and differ only in the variation name passed last.
            switch (tool.id)
            {
                case 11:
                case 18:
                case 1:
                    MasterAudio.PlaySound3DAtTransform("PotOnTable", tool.transform, 1f, null, 0.1f);
                    break;
                case 16:
                    MasterAudio.PlaySound3DAtTransform("PanOnTable", tool.transform, 1f, null, 0.1f, "SFX_Pan_Put");
                    break;
                case 0:
                    MasterAudio.PlaySound3DAtTransform("PanOnTable", tool.transform, 1f, null, 0.1f, "SFX_Paella_Put");
                    break;
                case 3:
                    MasterAudio.PlaySound3DAtTransform("PanOnTable", tool.transform, 1f, null, 0.1f, "SFX_Grillpan_Put");
                    break;
                case 21:
                    MasterAudio.PlaySound3DAtTransform("CuttingBoardPut", tool.transform, 1f, null, 0.15f);
                    break;
                case 14:
                    MasterAudio.PlaySound3DAtTransform("FryerBasketPut", tool.transform, 1f, null, 0.05f);
                    break;
                default:
                    MasterAudio.PlaySound3DAtTransform("DefaultOnTable", tool.transform, 1f, null, 0f);
                    break;
            }
        }
    };

    static Action<IMovable> BurnPartSound = (im) =>
    {
        BurnPart tool = im as BurnPart;

        MasterAudio.PlaySound3DAtTransform("GasPut", tool.transform, 1f, null, 0.1f);
    };

    static Action<IMovable> DummyMovableSound = (im) =>
    {
        DummyMovable tool = im as DummyMovable;

        // Only ids 9 and 916 have sounds of their own; every other DummyMovable uses the generic
        // one.
        switch (tool.id)
        {
            case 9:
                MasterAudio.PlaySound3DAtTransform("ExtinguisherPut", tool.transform, 1f, null, 0f);
                break;
            case 916:
                MasterAudio.PlaySound3DAtTransform("TelevisionPut", tool.transform, 1f, null, 0f);
                break;
            default:
                MasterAudio.PlaySound3DAtTransform("DefaultOnTable", tool.transform, 1f, null, 0.1f);
                break;
        }
    };

    static Action<IMovable> SpongeSound = (im) =>
    {
        Sponge tool = im as Sponge;

        MasterAudio.PlaySound3DAtTransform("SpongeSplat", tool.transform, 1f, null, 0f);
    };

    static Action<IMovable> InfiniteFluidProductSound = (im) =>
    {
        InfiniteFluidProduct tool = im as InfiniteFluidProduct;

        // Cartons and bottles are told apart by the isCarton flag, not by id.
        if (tool.isCarton)
        {
            MasterAudio.PlaySound3DAtTransform("CartonBottlePut", tool.transform, 1f, null, 0.15f);
        }
        else
        {
            MasterAudio.PlaySound3DAtTransform("BottlePut", tool.transform, 1f, null, 0.1f);
        }
    };

    static Action<IMovable> ToolsSound = (im) =>
    {
        Tool tool = im as Tool;

        switch (tool.id)
        {
            case 13:
                MasterAudio.PlaySound3DAtTransform("BlenderPut", tool.transform, 1f, null, 0f);
                break;
            default:
                MasterAudio.PlaySound3DAtTransform("DefaultOnTable", tool.transform, 1f, null, 0.1f);
                break;
        }
    };

    static Action<IMovable> ProductPartSound = (im) =>
    {
        ProductPart tool = im as ProductPart;

        // Every ProductPart reaches the default branch, so all product parts sound the same.
        switch (tool.ID)
        {
            default:
                MasterAudio.PlaySound3DAtTransform("DefaultOnTable", tool.transform, 1f, null, 0.1f);
                break;
        }
    };
}
