/*
 * Tracks the movable physics objects whose trigger colliders enter or leave this object's trigger
 * colliders, and registers itself on them as a heat source. Start gathers the trigger colliders
 * and resolves the optional IHeater. After that, Unity's trigger callbacks drive Attach and
 * Detach, which keep the attached list and the product-part counter in step. Heat comes from the
 * IHeater when one was found, and from constHeat otherwise. Setting cool makes both Attach and
 * Detach do nothing.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class HeatTrigger : MonoBehaviour
{
    [SerializeField]
    private GoodnesType thermalGoodnesType;
    public virtual GoodnesType ThermalGoodnesType { get { return this.thermalGoodnesType; } }

    public List<Collider> triggers;

    public List<Collider> Triggers
    {
        get
        {
            // Destroyed or missing colliders are pruned on every read, so callers only ever see
            // live entries.
            this.triggers.RemoveAll(value => value == null || value.Equals(null));
            return this.triggers;
        }
    }

    public SphereCollider SphereTrigger
    {
        get
        {
            // Gives the first sphere-shaped trigger collider, or null if there is none.
            return this.Triggers.FirstOrDefault(c => c is SphereCollider) as SphereCollider;
        }
    }

    public List<MovablePhysics> attached;
    public bool main = false;
    public bool global = false;
    public GameObject customHeater = null;

    public bool isContainerTrigger;

    public bool fire = false;
    public bool cool = false;

    public bool CanSetFire = false;

    public float constHeat = 0;

    /// <summary>
    /// Subclasses override this getter, so read Heat through the property rather than constHeat.
    /// </summary>
    public virtual float Heat
    {
        get
        {
            if (customIHeater != null)
            {
                return customIHeater.Heat;
            }
            return constHeat;
        }
    }

    public bool damaged = false;
    public ActionDestructable ownerActionDestructable = null;
    private IHeater customIHeater = null;

    void Start()
    {
        this.triggers = base.GetComponents<Collider>().Where(value => value.isTrigger).ToList();
        if (this.customHeater != null)
        {
            this.customIHeater = this.customHeater.GetComponent<IHeater>();
        }
    }

    protected virtual void OnTriggerEnter( Collider collider )
    {
        Attach( collider );
    }

    public virtual void OnTriggerExit( Collider collider )
    {
        Detach( collider );
    }

    [ContextMenu("FindOwnerContainer")]
    public virtual Container FindOwnerContainer()
    {
        // When the object carries a Container, this marks itself as a container trigger and
        // registers as that container's OwnHeatTrigger, which changes how Attach compares heights.
        Container c = MovableBackup.TryGetComponent<Container>(gameObject);
        if (c != null)
        {
            isContainerTrigger = true;
            c.OwnHeatTrigger = this;
        }
        return c;
    }

    private int countOfProductInHeater = 0;

    private void Attach( Collider collider )
    {
        // Only trigger colliders are considered, so solid colliders entering the zone are ignored.
        if ( collider.isTrigger && !this.cool )
        {
            MovablePhysics mCollider = MovableBackup.TryGetComponent<MovablePhysics>(collider.gameObject);
            if ( mCollider != null )
            {
                //Когда на плиту ставится обычное
                if(!this.attached.Contains( mCollider ))
                {
                    // An object is added only once, even when several of its colliders enter the
                    // zone.
                    this.attached.Add( mCollider );
                    if (mCollider.Movable is ProductPart)
                        countOfProductInHeater++;
                    if (ThermalGoodnesType == GoodnesType.THERMAL)
                    {
						MasterAudio.PlaySound3DAtTransform("Water_Splash", this.transform);
					}
                }
                Container ct = mCollider.Movable as Container;
                if ( ct != null )
                {
                    HeatTrigger sphereTrigger = collider.gameObject.GetComponent<HeatTrigger>();
                    // An entering container without its own HeatTrigger returns here. It stays in
                    // attached, but AddHeatTrigger is never called for it.
                    if ( sphereTrigger == null )
                    {
                        return;
                    }
                    Container thisCt = MovableBackup.TryGetComponent<Container>(gameObject);
                    Transform useTransform = null;
                    // For a container trigger, heights are measured from the owning container's
                    // move rigidbody when it has one, and from this transform otherwise.
                    if ( this.isContainerTrigger == true )
                    {
                        useTransform = transform;
                        if (thisCt != null && thisCt.PhysicsController != null
                            && thisCt.PhysicsController.MoveRigidbody != null)
                        {
                            useTransform = thisCt.PhysicsController.MoveRigidbody.transform;
                        }
                    }
                    if (ct.PhysicsController != null && ct.PhysicsController.MoveRigidbody != null) {
                        // The entering container is heated only if there is no reference height or
                        // it sits above that height. For example, if this pot's rigidbody is at y
                        // 1.0, a container at 1.2 is registered and one at 0.8 is not.
                        if ( useTransform == null || ( useTransform != null && ct.PhysicsController.MoveRigidbody.transform.position.y > useTransform.position.y ) ) {
                            // If the object refuses the trigger, the per-collider attach notice is
                            // skipped as well.
                            if( mCollider.AddHeatTrigger( this ) == false )
                            {
                                return;
                            }
                            mCollider.ColliderHeatAttached( collider, this );
                        }
                    }
                }
                else if ( mCollider.AddHeatTrigger( this ) )
                {
                    mCollider.ColliderHeatAttached( collider, this );
                }
            }
        }
    }

    private void Detach( Collider collider )
    {
        if ( collider.isTrigger && !this.cool )
        {
            MovablePhysics mCollider = MovableBackup.TryGetComponent<MovablePhysics>(collider.gameObject);
            if ( mCollider != null )
            {
                // An object is removed only if it was attached and ColliderContainsDetached
                // returns false for this collider and trigger.
                if( this.attached.Contains( mCollider ) && !mCollider.ColliderContainsDetached( collider, this ) ) //MVP-791
                {
                    mCollider.RemoveHeatTrigger( this );
                    this.attached.Remove( mCollider );
                    // This decrement mirrors the increment in Attach, keeping the counter equal to
                    // the number of attached product parts.
                    if (mCollider.Movable is ProductPart)
                        countOfProductInHeater--;
                }
            }
        }
    }
}
