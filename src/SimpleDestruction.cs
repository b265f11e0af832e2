/*
 * Gives a prop the same break-on-impact rule: a rigidbody entering its trigger with momentum above
 * forceToBreak turns it into a free physics body on the Ingredient layer. Instances enabled at
 * Awake are collected in the static TVList.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Rigidbody))]
public class SimpleDestruction : MonoBehaviour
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
            if (!value)
            {
                // Setting Broken to false asks the repair system to repair this ID, while breaking
                // writes the field directly.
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

    public bool IsBruised; 

    public float forceToBreak = 4.0f;

    private void Awake()
    {
        if(enabled)
        TVList.Add(this);
    }

    float Locked = 0;
    // Update is called once per frame
    void Update()
    {
        // Counts the post-break lock down, and impacts are ignored while it is positive.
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
        // A 1 kg body at 5 units per second gives 5, above the default 4, so the object breaks.
        force = Mathf.Abs(other.velocity.magnitude * other.mass);

        if (force > forceToBreak)
        {
            Locked = 1;
            Set(true);
        }
    }

    public static List<SimpleDestruction> TVList = new List<SimpleDestruction>();

	public void Set(bool IsDestroyed)
    {
		// Ignored when disabled or already broken, so repeated impacts cannot run the break again.
		if (!enabled) return;
		if (broken) {
			return;
		}
        MovablePhysics movablePhysics = GetComponent<MovablePhysics>();
        DummyMovable dummyMovable = GetComponent<DummyMovable>();
        Rigidbody rb = GetComponent<Rigidbody>();

        if (IsDestroyed)
        {

            rb.isKinematic = false;
            dummyMovable.enabled = true;
            movablePhysics.enabled = true;
            broken = true;
            // After breaking, the object sits on the Ingredient layer.
            gameObject.layer = LayerMask.NameToLayer("Ingredient");

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The rigidbody is searched on the entering object, then its children, then its parents,
        // and the first one found is used.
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
