/*
 * Disposes of what the player holds: hover reacts only when the held item can be dumped, and a
 * click either goes to an occupant or gets rid of the held item. A held container is first emptied
 * of spices, fluids, product parts and nested movables, and only one with nothing removed may be
 * moved in itself. A Fork drops its attached part or is dumped when empty, and a spatula unloads
 * its products one at a time. Each item that arrives is registered, removed through ActionsManager
 * and answered with an animation, a hint and a dump achievement event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using LanleTix;

public class TrashSpawnPoint : SpawnPoint
{
    
    public override void OnHover(bool over, bool beforeClick, bool lookForRange = true)
    {
        // With nothing held, or a held item that cannot be dumped, the base hover is never called.
        if (Player.Me.ActiveMovable != null)
        {
            if (Player.Me.ActiveMovable.CanDump)
            {
                base.OnHover(over, beforeClick, lookForRange);
            }
        }
    }

    public float breakDistance = 2;
    public override void OnLeftClick()
    {
        if (Singleton<ContextStrategyController>.Me.IsContextControllMode && Singleton<ContextStrategyController>.Me.IsCurrentContextMode)
        {
            return;
        }

        if(Singleton<RepairMode>.Me.IsActive || Mop.IsActive)
        {
            return;
        }

        if( spawn != null )
        {
            // With an occupant, the click goes to it unless this point also accepts baking
            // containers.
            if (movableDestinations.Contains(MovableDestination.Containers_Bake))
            {
                return;
            }
            spawn.OnLeftClick();
        }
        else
        {
            if (OwnerDisabled || Player.Me.ActiveMovable == null)
            {
                return;
            }

            if (Player.Me.ActiveMovable is Container)
            {
                var currentContainer = Player.Me.ActiveMovable as Container;
                if (currentContainer != null)
                {
                    ClearContainer(currentContainer);
                }
            }
            else
            if (Player.Me.ActiveMovable is Fork)
            {
                var fork = Player.Me.ActiveMovable as Fork;
                if (fork == null)
                {
                    return;
                }

                if (fork.HoldsItem())
                {
                    // The part is kept in a local and made kinematic before the jaws open, so it
                    // is still known after ReleaseProduct and is not moved by physics on its own.
                    var itemToDrop = fork.partAttached;
                    fork.partAttached.SetRigidbodiesKinematic(true);
                    fork.OpenJawsWithoutRotation();
                    fork.ReleaseProduct();
                    Singleton<ActionsManager>.Me.Move(itemToDrop, this);
                }
                else
                {
                    Singleton<ActionsManager>.Me.Move(fork, this);
                }
            } 
            else if (Player.Me.ActiveMovable is SpatulaController)
            {
                var spatula = Player.Me.ActiveMovable as SpatulaController;
                if (spatula.IsToolWithProducts())
                {
                    StartCoroutine(ClearSpatula(spatula));
                }
                else
                {
                    Singleton<ActionsManager>.Me.Move(Player.Me.ActiveMovable, this);
                }
            }
            else
            {
                Singleton<ActionsManager>.Me.Move(Player.Me.ActiveMovable, this);
            }
        }
    }

    IEnumerator ClearSpatula(SpatulaController spatula)
    {
        // Walks the trigger's list from the end with 0.1 seconds between moves, so three products
        // leave at 0, 0.1 and 0.2 seconds.
        for (int i = spatula.TTrigger.Movables.Count - 1; i >= 0; i--)
        {
            var movableToDrop = spatula.TTrigger.Movables[i];
            Singleton<ActionsManager>.Me.Move(movableToDrop, this);
            yield return new WaitForSeconds(0.1f);
        }
    }
  
    void ClearContainer(Container container)
    {
        var removedSomething = false;
        // Standard actions stay locked while the four removal steps run and are unlocked before
        // the container itself may be moved.
        Singleton<ActionsManager>.Me.StandardActionsAreLocked = true;
        RemoveSpices(container, ref removedSomething);
        RemoveFluids(container, ref removedSomething);
        RemoveProductParts(container, ref removedSomething);
        RemoveMovables(container, ref removedSomething);

        Singleton<ActionsManager>.Me.StandardActionsAreLocked = false;

        // Only a container with nothing removed is dumped, so a full one takes two clicks: the
        // first empties it and the second throws it away; breakable ones are also reported to
        // PlateCounter as destroyed.
        if (!removedSomething && Singleton<ActionsManager>.Me.CheckMove(container, this))
        {
            Singleton<ActionsManager>.Me.Move(container, this);
            if (container.PhysicsController.CanBreak)
                Singleton<PlateCounter>.Me.ReportDestroy(container);
        }
    }

    void RemoveFluids(Container container, ref bool removedSomething)
    {
        var anyFluid = container.IsAnyFluid;
        container.ClearContaierFromFluid();

        if (anyFluid != container.IsAnyFluid)
            removedSomething = true;
    }

    void RemoveSpices(Container container, ref bool removedSomething)
    {
        var mixtureId = Constants.Me.fluidInfos.MixtureID;
        var stats = container.virtualProductPartStats;
        // A backward loop, so removing an entry does not shift entries not yet visited; entries
        // with the mixture id are kept and don't count as removed.
        for (var index = stats.Count - 1; index >= 0; index--)
        {
            if (stats[index].productID != mixtureId)
            {
                stats.Remove(stats[index]);
                removedSomething = true;
            }
        }
    }

    void RemoveProductParts(Container container, ref bool removedSomething)
    {
        foreach (var productPart in container.Parts)
        {
            TransportBonesIntoProduct(container, productPart);
            var startMoveSpawnPoint = SetStartMoveSpawnPoint(productPart);


            // Each part first moves to a temporary point at its own position, and in both
            // callbacks IsMoving is cleared before the part moves on into the trash.
            Singleton<ActionsManager>.Me.Move(productPart, startMoveSpawnPoint,
                () =>
                {
                    productPart.IsMoving = false;
                    Singleton<ActionsManager>.Me.Move(productPart, this);
                },
                () =>
                {
                    productPart.IsMoving = false;
                    Singleton<ActionsManager>.Me.Move(productPart, this);
                });
            removedSomething = true;
        }
    }


    void RemoveMovables(Container container, ref bool removedSomething)
    {
        // A backward loop for the same reason as in RemoveSpices, since each moved entry is also
        // taken out of container.movables.
        for (var i = container.movables.Count - 1; i >= 0; i--)
        {
            Singleton<ActionsManager>.Me.Move(container.movables[i], this);
            container.movables.Remove(container.movables[i]);
            removedSomething = true;
        }
    }

    void TransportBonesIntoProduct(Container container, ProductPart productPart)
    {
        if (productPart.JointCorrection is JointCorrections jointCorrections &&
            jointCorrections.Bones.Any())
        {
            UpdateTransform updateTransform = productPart.GetComponent<UpdateTransform>();
            if (updateTransform != null)
            {
                updateTransform.enabled = false;
            }

            jointCorrections.SetKinematic(true);

            Rigidbody rb = productPart.PhysicsController.MoveRigidbody;
            foreach (Rigidbody bonesRigidbody in jointCorrections.BonesRigidbodies
                .Where(x => x != null))
            {
                if (bonesRigidbody != rb)
                {
                    // With UpdateTransform off and the joints kinematic, every non-null bone body
                    // other than MoveRigidbody is parented under it, so the bones follow the main
                    // body through the move.
                    bonesRigidbody.transform.SetParent(rb.transform);
                }
            }
        }
    }


    SpawnPoint SetStartMoveSpawnPoint(ProductPart movableToDrop)
    {
        var point = CreateTemporarySpawnPoint();
        point.transform.position = movableToDrop.transform.position;
        return point;
    }

    SpawnPoint CreateTemporarySpawnPoint()
    {
        GameObject go = new GameObject();
        SpawnPoint point = go.AddComponent<SpawnPoint>();
        // The temporary point accepts only the Movables destination, and its object is destroyed 3
        // seconds after creation.
        point.movableDestinations = new List<MovableDestination>();
        point.movableDestinations.Add(MovableDestination.Movables);
        Destroy(go, 3);
        return point;
    }

    protected override bool CheckMove(IMovable movable)
    {
        return movable.CanDump;
    }

    public override void RegisterMovable(IMovable toRegister, bool copy, bool pay)
    {
        // The copy and pay arguments are ignored: every dumped item is registered as a copy
        // without payment before it is removed.
        base.RegisterMovable(toRegister, true, false);
        Singleton<Hintorial>.Me.Raise(HintorialType.Trash,
            new HintorialArgs("hintorial_trash", "hintorial_trash_desc", null));
        Singleton<ActionsManager>.Me.Remove(toRegister);
        GetComponent<MovableAnimationController>().CrossFade(MovableAnimationType.ACTION);
        Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Dump);
    }
}
