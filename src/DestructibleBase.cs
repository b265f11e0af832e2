/*
 * Holds the hit points of a destructible object and maps them to a condition state using the
 * percentage bands in Constants. Setting CurrentHP clamps the value and pushes 1 minus the
 * condition into the "_Mask" property of the listed renderers' materials. UpdateState compares
 * every state band against the current condition and raises onStateChange with the new and
 * previous state. Awake subscribes the particle and repair-notice handlers to that event.
 * Collisions with heavy, fast rigidbodies subtract HP. Enabled instances register in a static
 * list, which the save class searches by ID.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

public class DestructibleBase : DestructibleComponent, ICloneable
{
    [Header("DestructibleBase")]
    [SerializeField] float currentHP = 10000;
    [SerializeField] public float MaxHP = 10000;

    public float damagePerHitMultipler = 1f;
    /// <summary>
    /// Multiplied into the timed wear that ActionDestructable applies; 1 leaves the wear unchanged.
    /// </summary>
    float wearingRatio = 1f;
    public enum States { destroyed, unacceptable, acceptable, good, perfect, unspecificed }
    /// <summary>
    /// The state starts as unspecificed, so the first UpdateState in Awake raises onStateChange and
    /// sets the particles.
    /// </summary>
    States actualState = States.unspecificed;

    public bool IsDestroyed;
    /// <summary>
    /// While this is above zero, collisions deal no damage; it counts down in unscaled time.
    /// </summary>
    float LockTime = 0f;

    public delegate void StateChange(States states, States prevState);
    public event StateChange onStateChange;

    public float PercentageCondition
    {
        // A fraction from 0 to 1 after clamping, for example 2500 / 10000 = 0.25.
        get { return this.CurrentHP / this.MaxHP; }
    }

    public States ActualState
    {
        get {

            // Every read recomputes the state and can raise onStateChange.
            UpdateState();
            return actualState;
        }
    }

    public float WearingRatio
    {
        get
        {
            return wearingRatio;
        }

        set
        {
            wearingRatio = value;
        }
    }

    public float CurrentHP
    {
        get
        {
            return currentHP;
        }

        set
        {
            // HP is clamped to the range 0 to MaxHP. At 2500 of 10000 HP the mask becomes 0.75, so
            // more damage gives a higher mask.
            currentHP = Mathf.Clamp(value, 0, MaxHP);
            foreach (var item in this.MeshRenderersWithVisualDestruction)
            {
                try
                {
                    // Unity's Renderer.materials returns per-renderer instances, so the mask
                    // change affects only this object; a failure here is logged and the loop moves
                    // on.
                    foreach (var mat in item.materials.Where(x => x.HasProperty("_Mask")))
                    {
                        mat.SetFloat("_Mask", 1 - this.PercentageCondition);
                    }
                }
                catch { Debug.LogError("Can't find material with mask on: " + this.gameObject.name); }
            }

            foreach (var item in DoorMeshRenderersWithVisualDestruction)
            {
                foreach (var mat in item.materials.Where(x => x.HasProperty("_Mask")))
                {
                    mat.SetFloat("_Mask", 1 - this.PercentageCondition);
                }
            }
        }
    }

    public MeshRenderer[] MeshRenderersWithVisualDestruction;
    public List<MeshRenderer> DoorMeshRenderersWithVisualDestruction = new List<MeshRenderer>();
    public List<ParticleSystem> DestroyParticles;
    public class DestructibleBaseSave : ISaveable
    {
        public int id;
        public float currentHP;
        public bool destroyed;

        public DestructibleBaseSave Set(DestructibleBase baseD)
        {
            this.id = baseD.ID;
            this.currentHP = baseD.CurrentHP;
            this.destroyed = baseD.IsDestroyed;
            return this;
        }

        public void AfterLoad()
        {
            var i = DestructibleBase.DestructibleBases.Find(a => a.ID == id);
            if (i != null)
            {
                // The sibling ActionDestructable is broken before the saved HP is applied, and
                // UpdateState then brings the state and its events in line with the restored HP.
                if (this.destroyed)
                {
                    var a = i.GetComponent<ActionDestructable>();
                    if (a != null)
                        a.SetBreak();
                }
                i.CurrentHP = this.currentHP;
                i.UpdateState();
            }
            else
            {
                Debug.LogError("LOAD: Missing DestructibleBaseSave " + this.id + " Count of DestructibleBases = " + DestructibleBases.Count);
                return;
            }
        }

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
    public static List<DestructibleBase> DestructibleBases = new List<DestructibleBase>();
    void Awake()
    {
        // Only components enabled at Awake can be found by save records.
        if (this.enabled)
            DestructibleBases.Add(this);

        // Null entries are removed from both renderer lists so the CurrentHP setter can read every
        // entry.
        DoorMeshRenderersWithVisualDestruction.RemoveAll(d => d == null);
        var mesh = MeshRenderersWithVisualDestruction.ToList();
        mesh.RemoveAll(d => d == null);
        MeshRenderersWithVisualDestruction = mesh.ToArray();
        // Points the inherited field at this object, so OnCollisionEnter and the other components
        // reach the same HP.
        destructibleBase = this;
        // The handlers are subscribed before UpdateState so they see the first transition out of
        // unspecificed.
        this.onStateChange += CheckIfRepairNeeded;
        this.onStateChange += OnChangeState;
        this.UpdateState();
    }

    private void Update()
    {
        if (LockTime > 0)
            LockTime -= Time.unscaledDeltaTime;
    }

    private void OnChangeState(States state, States prevState)
    {
        // Particles play on entering destroyed and stop on any other state.
        if (DestroyParticles != null)
            if (state == States.destroyed)
            {
                DestroyParticles.ForEach(x => x.Play());
            }
            else
            {
                DestroyParticles.ForEach(x => x.Stop());
            }
    }

    private void CheckIfRepairNeeded(States st, States prevst)
    {
        // The intercom advice for a WorkStand is given only until the milestone is recorded. Other
        // objects do not record the milestone, so they raise RepairSuggested on every drop from
        // good to acceptable.
        if (st == States.acceptable && prevst == States.good && !PlayerStats.Me.CheckMilestone(PlayerStats.Milestones.FirstRepairAdvisable))
        {
            var w = this.gameObject.GetComponent<WorkStand>();
            if (w != null)
            {
                LanleTix.Singleton<EventsManager>.Me.CreateIntercomCustomEvent("EVENT_STANDS_REPAIR_ADVISED", Intercom.Speaker.Manager, Intercom.Attitude.Negative, "(" + Localization.Get(w) + ")");
                PlayerStats.Me.AchieveMilestone(PlayerStats.Milestones.FirstRepairAdvisable);
            }
            else
            {
                LanleTix.Singleton<EventsManager>.Me.InvokeEvent("RepairSuggested", 0);
            }
        }
        // This notice has no milestone and fires on every drop from acceptable to unacceptable.
        if (st == States.unacceptable && prevst == States.acceptable)
        {
            var w = this.gameObject.GetComponent<WorkStand>();
            if (w != null)
            {
                LanleTix.Singleton<EventsManager>.Me.CreateIntercomCustomEvent("EVENT_STANDS_REPAIR_NEEDED", Intercom.Speaker.Manager, Intercom.Attitude.Negative, Localization.Get(w));
            }
            else
            {
                LanleTix.Singleton<EventsManager>.Me.InvokeEvent("RepairNeeded", 0);
            }
        }
    }

    public void UnregisterDoors(MeshRenderer rend)
    {
        // A removed renderer no longer receives mask updates from the CurrentHP setter.
        DoorMeshRenderersWithVisualDestruction.RemoveAll(d => d == rend);
    }

    public void UpdateState()
    {
        var unspecificed = true;
        // Each enum value whose band matches raises the event with the state stored so far, and
        // then becomes the stored state.
        foreach (States item in Enum.GetValues(typeof(DestructibleBase.States)))
        {
            if (IsThisState(item))
            {
                unspecificed = false;
                if (actualState != item)
                {
                    if (this.onStateChange != null)
                        this.onStateChange(item, actualState);
                    actualState = item;
                }
            }
        }
        // When no band matches, the state falls back to unspecificed without raising the event.
        if (unspecificed)
        {
            actualState = States.unspecificed;
            Debug.LogError("Condition range values are wrong, check valid in Window->Constans. Current condition: " + this.PercentageCondition);
        }
    }

    bool IsThisState(States toCheck)
    {
        if (toCheck == States.unspecificed)
            return false;

        var x = Constants.Me.destructibleStatesInfo.FirstOrDefault(d => d.state == toCheck);
        // Both band limits are inclusive percentages. For example, a condition of 0.25 is 25,
        // which matches a band with Min 20 and Max 40. A state with no entry never matches.
        if (x != null && x.Max >= this.PercentageCondition * 100 && x.Min <= this.PercentageCondition * 100)
            return true;
        return false;
    }

    public ISaveable SaveYourself()
    {
        return new DestructibleBaseSave().Set(this);
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Contacts without a rigidbody, such as static scenery, deal no damage.
        if (collision.rigidbody == null)
            return;

        // Speed and mass must both exceed their thresholds. For example, 5 m/s × 20 kg × 1 takes
        // 100 HP.
        if (collision.relativeVelocity.magnitude > Constants.Me.PowerNeededToMakeDamage && collision.rigidbody.mass > Constants.Me.MassNeededToMakeDamage && LockTime <= 0)
        {
            destructibleBase.CurrentHP -= collision.relativeVelocity.magnitude * collision.rigidbody.mass * damagePerHitMultipler;
        }
    }

    public object Clone()
    {
        // CurrentHP is assigned before MaxHP, so it is clamped against the new object's default
        // MaxHP.
        return new DestructibleBase()
        {
            MeshRenderersWithVisualDestruction = new MeshRenderer[0],
            CurrentHP = this.CurrentHP,
            MaxHP = this.MaxHP
        };
    }

    public void PasteDBValues(DestructibleBase db)
    {
        // HP is set before MaxHP, so it is clamped against this object's current MaxHP.
        this.CurrentHP = db.CurrentHP;
        this.MaxHP = db.MaxHP;
    }
}
