/*
 * Blows up its object when the physics controller's temperature passes the ExplodeTemperature in
 * the fire manager's shared FireData, or when Explode is called directly.
 */
using UnityEngine;
using LanleTix;

public class Explosive : MonoBehaviour {
    [SerializeField] MovablePhysics _physicController;
    FireData _fireData;
    
    public float Force = 10.0f;
    public float Radius = 2.0f;

    void Awake()
    {
        _fireData = FireManager.Me.Data;
    }

    void Update()
    {
        // The comparison is strictly greater than, so a temperature equal to the threshold does
        // not explode.
        if (_physicController != null && _physicController.temperature > _fireData.ExplodeTemperature)
        {
            Explode();
        }
    }

    public void Explode()
    {
        if (_fireData == null)
        {
            Debug.Log("Fire manager should attached fire data.");
            return;
        }

        IMovable movable = Player.Me.ActiveMovable;
        Component movableComponent = movable as Component;
        // If the player is holding this object, it is unregistered from the player's spawn point
        // before the object is destroyed below.
        if (KitchenInput.IsInPlayerHand(movable) && movableComponent != null && _physicController != null
            && movableComponent.gameObject == _physicController.gameObject)
        {
            Player.Me.MainSpawnPoint.UnregisterMovable();
        }
        Vector3 pos = transform.position;
        Collider[] hitColliders = Physics.OverlapSphere(pos, Radius, _fireData.ExlposionLayers.value);

        foreach (Collider coll in hitColliders)
        {
            IDestructible destructible = coll.GetComponent<IDestructible>();
            if(destructible != null)
            {
                destructible.Destruct();
            }

            Rigidbody r = coll.attachedRigidbody;
            if (r != null)
            {
                // Scaling by mass gives every body the same velocity change. With Force 10, a 2 kg
                // body gets an impulse of up to 20, which is up to 10 m/s, and less further from
                // the centre.
                r.AddExplosionForce(Force * r.mass, transform.position, Radius, 0.5f, ForceMode.Impulse);
            }
        }
        if(_fireData.ExplosionParticles != null)
        {
            ParticleSystem explosionPart = FireManager.Me.CreateParticle(_fireData.ExplosionParticles, transform);
            // The effect is unparented so it outlives the object destroyed next.
            explosionPart.transform.parent = null;
        }       
        
        if (_physicController != null)
            Destroy(_physicController.gameObject);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, Radius);
    }

}
