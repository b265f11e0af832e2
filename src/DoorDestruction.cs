/*
 * Breaks a hinged door when something hits its trigger with enough momentum, or when a
 * DoorBreaker-tagged collider stays inside long enough. Start clones the intact door as an
 * inactive working copy. Breaking frees the rigidbody and strips the hinge, the Door script and
 * the listed colliders. It hands the copy to listeners and to the hinge owner, damages the base,
 * and ends by destroying this component. Setting Broken to false asks DestructionRepair to rebuild
 * the door by its DummyMovable id. The nested save record keeps only the BreakableID; on load it
 * re-links an intact door to the scene setter and re-enables its trigger.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

[RequireComponent(typeof(DummyMovable))]
public class DoorDestruction : MonoBehaviour, IDestructible
{
    public delegate void OnDoorDestroy(GameObject newDoor);
    public event OnDoorDestroy onDoorDestroy;

    /// <summary>
    /// Filled in Awake by every enabled instance; nothing in this class removes entries.
    /// </summary>
    public static List<DoorDestruction> BrokableDoors = new List<DoorDestruction>();

    public HingeDestructable hingeDestructable;

    public static float pivotIcon = 1f;

    [SerializeField]
    public float TimeToBreakWithPlayerPressure = 3;
    public int IdentifcationNumber = 3000;
    public float forceToBreak = 4f;
    /// <summary>
    /// Stays false until Start or a load finishes, and while it is false the trigger ignores every
    /// contact.
    /// </summary>
    private bool wasLoaded;
    private float PressurePlayerTime;
    private bool UnderPlayerPressure;
    private bool broken;

    public bool HaveToTurnOffSomething;

    public GameObject ToSwitchOff;
    public GameObject workingCopy;
    public List<Collider> collidersToDestroyOnBreak =new List<Collider>();

    public bool turnOffAfterDoorBreak;
    public Switch offThisAfterDoorBreak;
    public Repairable repairable;
    public DestructibleBase destructibleBase;
    public float percentDamageOfDoorDestruction = 0.05f;

    public bool   DestroyBaseOnBreak;

    public bool Broken
    {
        get
        {
            return broken;
        }

        set
        {
            if (value == false)
            {
                // Only the false direction has a side effect: it replaces the door through
                // DestructionRepair. The key is the DummyMovable id, not BreakableID.
                DestructionRepair.Me.Repair(GetComponent<DummyMovable>().id);
            }

            broken = value;
        }
    }

    public int BreakableID => IdentifcationNumber;

    public bool Breakable => true;

    public bool Empty => true;

    public float Condition { get; set; }
    public bool DuringRepairSelf { get; set; }

    public bool DuringRepair { get; set; }
    public bool Disabled { get; set; }

    public Transform DefaultIconHinge { get; set; }

    /// <summary>
    /// Every read builds a new empty GameObject under the door, pivotIcon units above its origin,
    /// carrying AutoDestroy, so each caller gets a fresh transform.
    /// </summary>
    public Transform RepairIconHinge
    {
        get
        {
            var go = new GameObject();
            go.AddComponent<AutoDestroy>();
            go.transform.SetParent(gameObject.transform);
            go.transform.position = transform.position + new Vector3(0,pivotIcon,0);
            go.transform.rotation = transform.rotation;
            go.transform.localScale = transform.localScale;
            return go.transform;
        }
    }

    [SerializeField]
    private BoxCollider DoorBlocker;

    public void Awake()
    {
        if (enabled)
        {
            BrokableDoors.Add(this);
        }
    }


    void Start()
    {
        UnderPlayerPressure = false;
        if (GetComponent<DummyMovable>().enabled)
        {
            // Only doors whose DummyMovable is enabled at Start are entered with the scene setter.
            AfterDestroySetterToKitchenSetterScene.EnterToSetter(BreakableID, gameObject);
        }
        wasLoaded = true;

        CreateWorkingDoor();

    }

    private void CreateWorkingDoor()
    {
        // The clone is taken before any breakage, so it still carries the hinge, the Door script
        // and this component. It sits under the same parent, ready to stand in for the broken
        // door.
        workingCopy = Instantiate(gameObject, gameObject.transform.parent);
        workingCopy.SetActive(false);
    }

    void OnEnable()
    {
    }

    public void Destruct()
    {
        Set(true);
    }

    public void Set(bool Destroyed)
    {
        var mover = GetComponent<MovablePhysics>();
        var dummy = GetComponent<DummyMovable>();
        var outline1 = GetComponent<Door>();
        var hinge = GetComponent<HingeJoint>();
        var vision = GetComponent<DoorThermalVision>();

        // These two are switched before the Broken check, so a repeated Set(true) still enables
        // them before it returns.
        dummy.enabled = Destroyed;
        mover.enabled = Destroyed;

        if (Destroyed)
        {
            // A door already broken is not broken again; the method returns before reaching the
            // final Destroy(this).
            if(Broken)
                return;
            if (onDoorDestroy != null)
            {
                 // Listeners receive the inactive working copy, not the door that is breaking.
                 onDoorDestroy(workingCopy);
            }

            if (hingeDestructable != null)
            {
                hingeDestructable.UnregisterDoors(outline1);
                hingeDestructable.WorkingsDoors.Add(workingCopy);
            }
            if (GetComponent<Rigidbody>() != null)
            {
                GetComponent<Rigidbody>().isKinematic = false;
            }

            if (turnOffAfterDoorBreak)
            {
                offThisAfterDoorBreak.LockAndSwitchOff();
            }
            
            if (vision != null)
            {
                Destroy(vision);
            }

            outline1.ShowOutline(false);
            // Broken is set through the property, which for true only stores the flag.
            Broken = true;
            Destroy(hinge);
            Destroy(outline1);
            repairable.doorNeedRepair = true;
            if (DoorBlocker != null)
            {
                DoorBlocker.gameObject.SetActive(false);
            }

            if (destructibleBase != null)
            {
                if (mover != null)
                {
                    destructibleBase.UnregisterDoors(mover.CurrentRenderer as MeshRenderer);
                }

                // The base loses a share of its max HP only while above 90% condition. With MaxHP
                // 100 and the default 0.05, a base at 100 drops to 95; at 90% or below, a broken
                // door costs it nothing.
                if (destructibleBase.PercentageCondition > 0.9f)
                {
                    destructibleBase.CurrentHP -= destructibleBase.MaxHP*percentDamageOfDoorDestruction;
                }

                if (DestroyBaseOnBreak)
                {
                    var action = destructibleBase.GetComponent<ActionDestructable>();
                    if (action != null)
                    {
                        action.SetBreak();
                    }
                }
            }
            // Unparenting and the layer change let the freed door fall on its own instead of
            // moving with its frame.
            transform.SetParent(null);
            gameObject.layer = LayerMask.NameToLayer("IngredientArea");

            if (HaveToTurnOffSomething)
            {
                ToSwitchOff.SetActive(false);
            }
            int count = collidersToDestroyOnBreak.Count;
            for (int i = count-1; i >= 0; i--)
            {
                Destroy(collidersToDestroyOnBreak[i]);
                
            }
        }
       
        // Runs for both directions. Destroy(this) then removes the component, so after this frame
        // it gets no more updates or trigger calls.
        Condition = Destroyed ? 0:1;
        Destroy(this);
    }

    void Update()
    {
        
        if (UnderPlayerPressure)
        {
            // Time accumulates only while a DoorBreaker is inside. At the default 3 s and 60
            // frames per second, the door breaks on about frame 181.
            PressurePlayerTime += Time.deltaTime;
            if(PressurePlayerTime>TimeToBreakWithPlayerPressure)
            {
                Set(true);
            }
        }
    }

    private float force;

    private void OnTriggerEnter(Collider other)
    {
        // Contacts are ignored before loading completes, from the PredictCollision layer, and
        // while the hinge owner reports a repair in progress.
        if (!wasLoaded || other.gameObject.layer == LayerMask.NameToLayer("PredictCollision")||(hingeDestructable != null && hingeDestructable.IsBeingRepaired))
            return;

        if (other.tag == "DoorBreaker")
        {
            UnderPlayerPressure = true;
        }
        else
        {
            // The rigidbody is searched on the collider's object, then its children, then its
            // parents; a contact that finds none is ignored.
            var rb = other.gameObject.GetComponent<Rigidbody>();
            if (rb == null)
            {
                rb = other.gameObject.GetComponentInChildren<Rigidbody>();
            }
            if (rb == null)
            {
                rb = other.gameObject.GetComponentInParent<Rigidbody>();
            }
            if (rb != null)
            {
                RecalculateForce(rb);
            }

        }
    }

    public void RecalculateForce(Rigidbody other)
    {
        // Force here is momentum, speed times mass. A 2 kg body at 2.5 units per second gives 5,
        // above the default 4, so the door breaks.
        force = Mathf.Abs(other.velocity.magnitude * other.mass);
        if (force > forceToBreak)
        {
                Set(true);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        // Any collider leaving resets the pressure timer, not only the DoorBreaker one.
        UnderPlayerPressure = false;
        PressurePlayerTime = 0;
    }

    public ISaveable SaveYourself()
    {
        return new DoorDestructionSave().Set(this);
    }

    public class DoorDestructionSave : ISaveable
    {
        public int id;

        public void AfterLoad()
        {
            // Doors are matched by BreakableID across the scene; if there are duplicates, an error
            // is logged and the first one found is used.
            var find = FindObjectsOfType<DoorDestruction>().Where(d => d.BreakableID == id).ToList();
            if (find.Count > 1)
            {
                Debug.LogError("Duplicated DoorDestruction with id: " + id);
            }
            var door = find.FirstOrDefault();

            if (door != null)
            {
                var script = door.GetComponent<Door>();
                if (script == null)
                {
                    Debug.LogError("Missing Door script on loading object with BreakableID: " + door.BreakableID);
                }
                // An enabled Door script means the door was not broken, since breaking destroys
                // that script. Only then are the setter link and the switched-off object restored.
                if (script != null && script.enabled)
                {
                    
                    var ID = KitchenSceneSetter.Me.GetIDFromReflectionList(door.gameObject);
                    if (ID != -1)
                    {
                        AfterDestroySetterToKitchenSetterScene.BreakableIDandID[door.BreakableID] = ID;
                    }
                    if (door.HaveToTurnOffSomething)
                    {
                        door.ToSwitchOff.SetActive(true);
                    }
                }
               
                door.wasLoaded = true;
            }
        }

        public void BeforeSave()
        {
        }



        public bool BinaryData(out int id, out byte[] data)
        {
            // No binary payload: the out values are left blank and false is returned.
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }

        public DoorDestructionSave Set(DoorDestruction doorDestruction)
        {
            id = doorDestruction.BreakableID;
            return this;
        }



    }



}
