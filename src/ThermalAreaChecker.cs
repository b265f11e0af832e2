/*
 * A trigger collider that marks its thermal area active while it overlaps a HeatTrigger. Init
 * links the area and checker both ways. Start registers the checker with TickTock, whose ticks
 * clear the area once the tracked trigger is gone. StopFire deactivates it and ignores triggers
 * for two seconds. OnDestroy deactivates the area and removes the checker from TickTock and from
 * its owner's lists.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class ThermalAreaChecker : MonoBehaviour, ITicking
{
    /// <summary>
    // id from thermal area to find her
    /// </summary>
    public int id;
    /// <summary>
    /// Reads false while triggers are ignored or no area is linked; the setter writes through to
    /// the area and does nothing without one.
    /// </summary>
    public bool Active {
        get {
            if (this.InactiveTrigger)
                return false;
            if (thermalArea != null) {
                return thermalArea.active;
            }
            return false;
        }
        private set {
            if (this.thermalArea != null) {
                this.thermalArea.active = value;
            }
        }
    }
    /// <summary>
    /// True for two seconds after StopFire; during that time Active reads false and enter and exit
    /// events are ignored.
    /// </summary>
    public bool InactiveTrigger {
        get; private set;
    }
    public ThermalGoodness.ThermalGoodnessArea thermalArea;
    public HeatTrigger currentHeatTrigger;

    public MonoBehaviour owner;
    public BurnPart burnPart;

    void Start() {
        TickTock.Me.thermalAreaCheckers.Add(this);
    }

    public void Tick() {
        // this is for situations, if HeatTrigger lost gameObject while staying in it
        if (currentHeatTrigger == null && Active) {
            Active = false;
        }
        if (Active) {
            Active = true;
        }
    }

    /// <summary>
    /// ta must not be null; the area gets a reference back to this checker plus its id.
    /// </summary>
    public void Init(ThermalGoodness.ThermalGoodnessArea ta, MonoBehaviour owner) {
        this.thermalArea = ta;
        ta.areaChecker = this;
        ta.areaCheckerId = this.id;
        this.owner = owner;
    }
    void OnTriggerEnter(Collider c) {
        if (!this.InactiveTrigger && c.isTrigger && thermalArea != null) {
            HeatTrigger heatTrigger = c.gameObject.GetComponent<HeatTrigger>();
            if (heatTrigger != null) {
                // The first trigger is always tracked; after that, only a fire trigger replaces
                // the tracked one.
                if (this.currentHeatTrigger != null) {
                    if (heatTrigger.fire) {
                        this.currentHeatTrigger = heatTrigger;
                        if (!this.Active) {
                            this.Active = true;
                        }
                    }
                } else {
                    this.currentHeatTrigger = heatTrigger;
                    if (!this.Active) {
                        this.Active = true;
                    }
                }
            }
           
        }
    }
    void OnTriggerExit(Collider c) {
        if (!this.InactiveTrigger && c.isTrigger && thermalArea != null) {
            HeatTrigger heatTrigger = c.gameObject.GetComponent<HeatTrigger>();
            // Only the tracked trigger, and only a non-fire one, clears the area on exit, so a
            // fire trigger keeps it active until destroyed or StopFire runs.
            if(heatTrigger != null && heatTrigger == this.currentHeatTrigger && !this.currentHeatTrigger.fire) {
                this.currentHeatTrigger = null;
                this.Active = false;
            }
        }
    }

    /// <summary>
    /// Clearing the trigger before raising InactiveTrigger makes the area actually go inactive.
    /// </summary>
    public void StopFire() {
        this.currentHeatTrigger = null;
        this.Active = false;
        this.InactiveTrigger = true;
        StartCoroutine(StopCoroutine_());
    }
    IEnumerator StopCoroutine_() {
        yield return new WaitForSeconds(2f);

        this.InactiveTrigger = false;
    }

    /// <summary>
    /// Fractures the burn part only while a game is running and a burn part is assigned.
    /// </summary>
    public void PrepareBurnpartToDestroyByFire() {
        if (this.burnPart != null && GameManager.DuringGame) {
            burnPart.CreateFractured();
        }
    }

    void OnDestroy() {
        this.Active = false;
        // TickTock.Me may already be gone during teardown, so removal is skipped then.
        if (TickTock.Me != null) {
            TickTock.Me.thermalAreaCheckers.Remove(this);
        }
        if (this.owner != null) {
            if (this.owner is BlendablePart) {
                ((BlendablePart)this.owner).thermalAreaCheckers.Remove(this);
            }
            if (this.owner is IMovable) {
                IMovable movable = (IMovable)this.owner;
                if (movable.PhysicsController != null) {
                    if (movable.PhysicsController.MovableBackup != null) {
                        if (movable.PhysicsController.MovableBackup.Children.Contains(this.transform)) {
                            movable.PhysicsController.MovableBackup.Children.Remove(this.transform);
                        }
                    }
                    // Also removes this checker's collider from the owner's physics collider list.
                    movable.PhysicsController.colliders.Remove(GetComponent<Collider>());
                }
            }
        }
    }
}
