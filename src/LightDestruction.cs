/*
 * Makes a hanging light fall after repeated hard hits. The fourth trigger contact with momentum
 * above forceToBreak starts a fall that rotates and slides the light, faster with the square of
 * elapsed time, until it has moved targetSlipDistance. It then breaks the listed televisions,
 * marks the light broken, pushes its rigidbody and plays particles. Weaker counted hits only shake
 * it. The pose captured in Start restores the light on repair and when Broken is cleared, and the
 * nested save record stores the current pose for broken lights.
 */
using DarkTonic.MasterAudio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;


[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Rigidbody))]
public class LightDestruction : DestructibleComponent, IDestructible
{
    public static List<LightDestruction> Lights = new List<LightDestruction>();
    public TVDestruction[] TelevisonToDestroy;
    public ParticleSystem particles;

    public Quaternion startRotation;
    public Vector3 startPosition;

    public Transform repairIconPlace;

    public float forceToBreak = 4f;
    private bool broken;
    private int HitCount;
    public const int Price = 25;
    public int IdentifcationNumber = 3000;
    public bool RandomFallDirection = true;
    /// <summary>
    /// Starts at 2, so contacts in the first two seconds are ignored; afterwards each accepted
    /// contact blocks the next second.
    /// </summary>
    private float Locked = 2f;

    public Vector3 DirectionRotate = Vector3.up;
    public Vector3 DirectionTranslate = Vector3.down;
    public float fallSpeed = 10f;
    public float rotateSpeed = 10f;
    public float targetSlipDistance = 3f;
    public float ShakeTime = 0.2f;

    public class LightDestructionSave : ISaveable
    {
        [SerializeField]
        public Vector3 position;
        [SerializeField]
        public Vector3 rotation;

        public bool isBroken;
        public int id;

        
        public void AfterLoad()
        {
            var fan = LightDestruction.Lights.Find(fn => fn.BreakableID == id);
            if (fan != null)
            {
                if (isBroken)
                {
                    fan.Condition = 0;
                    fan.transform.position = position;
                    // Rotation is stored as Euler angles and rebuilt here. Only broken lights take
                    // the saved pose and a zero Condition.
                    fan.transform.rotation = Quaternion.Euler(rotation);
                }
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
                // Clearing Broken puts the light back at the pose captured in Start and restarts
                // the hit count.
                HitCount = 0;
                transform.rotation = startRotation;
                transform.position = startPosition;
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

    /// <summary>
    /// Both icon hinges return repairIconPlace and ignore assignments.
    /// </summary>
    public Transform DefaultIconHinge { get { return repairIconPlace; } set { } }
    public Transform RepairIconHinge { get { return repairIconPlace; } set { } }

    void Start()
    {
        Condition = 1;
        if (enabled)
        {
            Lights.Add(this);
        }
        startRotation = transform.rotation;
        startPosition = transform.position;
        if (RandomFallDirection)
        {
            // Random.Range(0,2) gives 0 or 1, so the z part of the rotation axis keeps or flips
            // its sign and the light tips to one side or the other.
            DirectionRotate.z *= UnityEngine.Random.Range(0,2)==0 ? 1:-1;
        }
    }

    void Update()
    {
        if (Locked > 0)
            Locked -= Time.deltaTime;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Locked > 0)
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

    public void RecalculateForce(Rigidbody other)
    {
        float force = Mathf.Abs(other.velocity.magnitude * other.mass);
        if (force > forceToBreak)
        {
            HitCount++;
            // During the fall Broken is still false, but the count is already past 4, so further
            // hits only shake the light.
            if (HitCount == 4)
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
        Condition = 0;
        MasterAudio.PlaySound3DAtTransform("moduleFall",transform);
        StartCoroutine(RotateAndMove());

    }

    IEnumerator RotateAndMove()
    {
        // This local pose hides the field, so the slip distance is measured from where the fall
        // began, not from the Start pose.
        var startPosition = transform.position;
        float time = 0f;
        while (Vector3.Distance(startPosition,transform.position) < targetSlipDistance)
        {
            // Motion per frame grows with time squared. With the defaults, at 0.5 s the light
            // slides 10/40 × 0.25 = 0.0625 units in that frame and rotates by the same factor
            // times DirectionRotate, in degrees.
            float functionResult = Mathf.Pow(time,2);
            transform.Rotate(DirectionRotate * rotateSpeed / 40 * functionResult);
            transform.Translate(DirectionTranslate * fallSpeed / 40 * functionResult);
            time += Time.deltaTime;
            yield return null;
        }

        // Each non-null television in the list is set destroyed once the fall has finished.
        foreach (var tSet in TelevisonToDestroy)
        {
            if (tSet != null)
            {
                tSet.Set(true);
                tSet.Set(true);
            }
           
        }
        // Broken becomes true only after the fall, and through the field, so no reset runs.
        broken = true;
        GetComponent<Rigidbody>().AddExplosionForce(10,Vector3.down,4);
        particles.gameObject.SetActive(true);
        particles.gameObject.AddComponent<AutoDestroy>();
        particles.Play();
    }

    IEnumerator Shaking()
    {
        float timing = 0;
        int countOfStep = 1;

        int direction = UnityEngine.Random.Range(0, 2) * 2 - 1;
        float step = 0.01f;
        while (timing < ShakeTime)
        {
            Debug.Log("Shake shake shake");
            timing += Time.deltaTime;
            if (countOfStep > 0)
            {
                countOfStep--;
                transform.Translate(Vector3.up * step * direction);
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

    /// <summary>
    /// Repair takes 0.05 s and costs the constant Price of 25.
    /// </summary>
    public float GetTimeToRepair()
    {
        return repairTime;
    }

    public float GetRepairPrice()
    {
        return Price;
    }

    private float repairTime = 0.05f;

    public override void OnRepairStart()
    {
        base.OnRepairStart();

        // After the base handling, the light snaps back to the pose captured in Start.
        transform.position = startPosition;
        transform.rotation = startRotation;
    }

    public ISaveable SaveYourself()
    {
        // Rotation is saved as Euler angles, which AfterLoad turns back into a quaternion.
        return new LightDestructionSave() { id = BreakableID, isBroken = Broken, position = transform.position, rotation = transform.rotation.eulerAngles};
    }
}
