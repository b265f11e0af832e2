/*
 * Lets a fan take hits from moving bodies. Each trigger contact with momentum above forceToBreak
 * counts a hit and shakes the fan, and the third such hit knocks it loose as a physics object on
 * layer 12. A one-second lockout after each contact limits how often hits can count. Live fans are
 * kept in a static list for the nested save record, which restores the hit count and replays
 * breakage on load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class FanDestruction : MonoBehaviour, IDestructible
{
    public static int RepairPrice = 10;
    public static float RepairTime = 4f;
    private Rigidbody rb;
    private DummyMovable dummy;
    private FanController controller;
    public GameObject ObjectWithMainRenderer;

    public static List<FanDestruction> Fans = new List<FanDestruction>();

    public int HitCount;
    private bool broken;
    public int IdentifcationNumber = 3000;
    public float forceToBreak = 4f;
    public float ShakeTime = 0.2f;
    /// <summary>
    /// Seconds left before the trigger accepts another contact. Every contact that passes the
    /// checks sets it to 1, even one too weak to count as a hit.
    /// </summary>
    private float Locked = 0;
    public bool Breakable => true;
    public bool Empty => true;
    public float Condition { get; set; }

    public bool DuringRepairSelf { get; set; }

    public bool DuringRepair { get; set; }
    public bool Disabled { get; set; }

    public Transform DefaultIconHinge { get; set; }
    public Transform RepairIconHinge { get; set; }

    public bool Broken
    {
        get { return broken; }
        set
        {
            if (value == false)
            {
                // Repair is keyed by BreakableID; setting true only stores the flag.
                DestructionRepair.Me.Repair(BreakableID);
            }

            broken = value;
        }
    }

    void Awake()
    {
        if (enabled)
        {
            Fans.Add(this);
            Condition = 1;
        }
    }

    void OnDestroy()
    {
        Fans.Remove(this);
    }

    public int BreakableID => IdentifcationNumber;


    void Start()
    {
        rb = GetComponent<Rigidbody>();
        dummy = GetComponent<DummyMovable>();
        // Fans without a FanController are entered with the scene setter at Start.
        if (GetComponent<FanController>() == null)
        {
            AfterDestroySetterToKitchenSetterScene.EnterToSetter(BreakableID, gameObject);
        }
    }

    void Update()
    {
        if (Locked > 0)
            Locked -= Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
       
        if (Locked>0)
        {
            return;
        }

        if (!enabled || Broken)
        {
            return;
        }

        Locked = 1;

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

    private float force;
    public void RecalculateForce(Rigidbody other)
    {
       
        force = Mathf.Abs(other.velocity.magnitude * other.mass);
        if (force > forceToBreak)
        {
            
            HitCount++;
            // Hits one and two shake the fan and the third breaks it. Later hits cannot land,
            // because the trigger skips broken fans.
            if (HitCount == 3)
            {
                Destruct();
            }
            else
            {
                StartCoroutine(Shaking());
            }

        }
    }

    public void Destruct()
    {
        
        // The field is set directly, so the Broken setter, which only acts on false, is bypassed.
        broken = true;
        var c = GetComponent<FanController>();
        if (c != null)
        {
            Destroy(c);
        }
        dummy.enabled = true;
        rb.isKinematic = false;
        

        // The default force mode applies this as a push upward over one physics step.
        rb.AddForce(Vector3.up * 1000);

        gameObject.layer = 12;
        // Only direct children are moved to layer 12; deeper descendants keep their layer.
        foreach (Transform VARIABLE in transform)
        {
            VARIABLE.gameObject.layer = 12;
        }

        Condition = 0;

        if (controller != null)
            controller.enabled = false;
    }

    IEnumerator Shaking()
    {
        float timing = 0;
        int countOfStep = 1;

        // Yields -1 or 1, since Random.Range with integers excludes the upper bound.
        int direction = UnityEngine.Random.Range(0, 2) * 2 - 1;
        float step = 0.01f;
        while (timing < ShakeTime)
        {
            
            timing += Time.deltaTime;
            // Frames alternate between moves and reversals: one or more moves of step units, then
            // a frame that flips direction and allows one or two more moves. With step 0.01 the
            // moves are 0.01, 0.0095, 0.009025 and so on, so each swing is smaller than the last.
            if (countOfStep > 0)
            {
                countOfStep--;
                transform.Translate(Vector3.up * step*direction);
                step *= 0.95f;
            }
            else
            {
                direction = -direction;
                countOfStep = UnityEngine.Random.Range(1, 3);
            }
            yield return null;
        }
    }

    public ISaveable SaveYourself()
    {
        return new FanDestructionSave() { id = BreakableID, isBroken = Broken, HitCount = HitCount };
    }

    public class FanDestructionSave:ISaveable
    {
        public int id;
        public bool isBroken;
        public int HitCount;

        public void AfterLoad()
        {
            var fan = FanDestruction.Fans.Find(fn => fn.BreakableID == id);
            if (fan != null)
            {
                // A broken fan already missing its controller only gets its setter link; a fan
                // still intact is broken again through Destruct.
                if (isBroken && fan.GetComponent<FanController>() == null)
                {
                    var ID = KitchenSceneSetter.Me.GetIDFromReflectionList(fan.gameObject);
                    if (ID != -1)
                    {
                        AfterDestroySetterToKitchenSetterScene.BreakableIDandID.Add(fan.BreakableID, ID);
                    }
                }
                else if (isBroken && !fan.Broken)
                {
                    fan.Destruct();
                }

                // The hit count is restored in every case, so a fan saved at two hits breaks on
                // its next counted hit.
                fan.HitCount = HitCount;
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
}
