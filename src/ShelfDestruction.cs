/*
 * Breaks a shelf when a rigidbody enters its trigger with enough momentum, removing its hook spawn
 * points and releasing it to physics. Instances register in the static ShelfList on Awake and
 * leave it on destroy. The nested save record uses that list to find a shelf by ID after loading
 * and removes it if it was saved broken. A one second lock after a break stops further hits from
 * being judged.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(DummyMovable))]
[RequireComponent(typeof(MovablePhysics))]
public class ShelfDestruction : MonoBehaviour
{
    private bool broken = false;
    public bool Broken
    {
        get
        {
            return broken;
        }
        set
        {
            // Only setting false calls the repair system; Set writes the backing field directly,
            // so breaking bypasses this.
            if (!value)
            {
                DestructionRepair.Me.Repair(BreakableID);
            }
            broken = value;
        }
    }
    public int IdentifcationNumber = 3000;
    public int BreakableID
    {
        get
        {
            return IdentifcationNumber;
        }
    }
    public bool Breakable
    {
        get
        {
            return true;
        }
    }

    public bool Empty
    {
        get
        {
            return true;
        }
    }
    public float Condition { get; set; }
    public bool DuringRepairSelf { get; set; } = false;
    public bool DuringRepair { get; set; } = false;
    public bool Disabled { get; set; }

    public Transform DefaultIconHinge { get; set; }
    public Transform RepairIconHinge { get; set; }

    private HookSpawnPoint[] Hoooks;

    public bool IsBruised; 

    public float forceToBreak = 4.0f;

    private void Awake()
    {
        // Only shelves enabled at Awake are registered, so the save record cannot find disabled
        // ones.
        if(enabled)
        ShelfList.Add(this);
        // Hooks are gathered once here, and Set later destroys exactly these.
        Hoooks = GetComponentsInChildren<HookSpawnPoint>();

    }

    private void OnDestroy()
    {
        ShelfList.Remove(this);
    }

    float Locked = 0;
    // Update is called once per frame
    void Update()
    {
        if (Locked > 0)
        {
            Locked -= Time.deltaTime;
        }
    }
    private float force;
    public void RecalculateForce(Rigidbody other)
    {
        if (Broken || Locked > 0)
        {
            return;
        }
        // Force is speed times mass: a 2 kg body at 3 units per second gives 6, above the default
        // 4, so the shelf breaks.
        force = Mathf.Abs(other.velocity.magnitude * other.mass);

        if (force > forceToBreak)
        {
            Locked = 1;
            Set(true);
        }
    }

    public ISaveable SaveYourself()
    {
        return new ShelfDestructionSave()
        {
            id = BreakableID,
            isBroken = Broken

        };
    }

    public static List<ShelfDestruction> ShelfList = new List<ShelfDestruction>();
    public class ShelfDestructionSave : ISaveable
    {
        public int id;
        public bool isBroken;
        public bool isBruised;
        public void AfterLoad()
        {
            ShelfDestruction userPlaceable = ShelfDestruction.ShelfList.Find(sh => sh.BreakableID == id);

            if (userPlaceable != null)
            {
                // A broken save removes the shelf object entirely; unbroken saves change nothing.
                if (isBroken)
                {
                    Destroy(userPlaceable.gameObject);
                    return;
                }
            }
        }

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            // No binary payload: false with the minimum int ID marks that this record has none.
            data = null;
            id = int.MinValue;
            return false;
        }
        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }

    }

	public void Set(bool IsDestroyed)
    {
		// Ignored on a disabled component or an already broken shelf, so a shelf breaks at most
		// once until Broken is reset.
		if (!enabled) return;
		if (broken) {
			return;
		}
        MovablePhysics movablePhysics = GetComponent<MovablePhysics>();
        DummyMovable dummyMovable = GetComponent<DummyMovable>();
        Rigidbody rb = GetComponent<Rigidbody>();
		MeshCollider collider = GetComponent<MeshCollider>();
		if(collider == null)
		{
                // Falls back to a child mesh collider when the root has none.
                collider = GetComponentInChildren<MeshCollider>();
        }

        // Passing false changes nothing.
        if (IsDestroyed)
        {
            foreach (var hook in Hoooks)
            {
                Destroy(hook.gameObject);
            }

            // A non-kinematic rigidbody needs a convex mesh collider, so convexity is set before
            // physics is released.
            collider.convex = true;
            rb.isKinematic = false;
            dummyMovable.enabled = true;
            movablePhysics.enabled = true;
            broken = true;
        }
    }



    private void OnTriggerEnter(Collider other)
    {
        Rigidbody obj = other.gameObject.GetComponent<Rigidbody>();
        if (obj == null)
        {
            obj = other.gameObject.GetComponentInChildren<Rigidbody>();
        }
        if (obj == null)
        {
            obj = other.gameObject.GetComponentInParent<Rigidbody>();
        }
        if (obj != null)
        {
            RecalculateForce(obj);
        }
    }
}
