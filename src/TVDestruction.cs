/*
 * Tracks a TV's damage as intact, bruised at half health, or broken at zero health with its hinge
 * removed and physics released. Hits reach RecalculateForce from TVDestructionTrigger: a medium
 * hit bruises, and a hard hit or any later hit on a bruised TV breaks it. The save record stores
 * state and starting pose, and after loading it removes duplicates, reapplies the state and
 * re-registers the UI. Repair callbacks return the TV to its starting pose and textures.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

[RequireComponent(typeof(DummyMovable))]
public class TVDestruction : DestructibleComponent, IDestructible
{
    /// <summary>
    /// Enabled instances are added on Awake, and nothing here removes them.
    /// </summary>
    public static List<TVDestruction> TVList = new List<TVDestruction>();

    private bool broken = false;
    public Texture FullDestroyed;
    public Texture HalfDestroyed;
    public Texture Normal;
    public GameObject BruisedTexture;
    public GameObject uiObject;
    public GameObject Model;

    /// <summary>
    /// The starting pose is taken on Awake and is where a repair puts the TV back; loading a broken
    /// TV replaces it with the saved pose.
    /// </summary>
    private Vector3 startPos;
    private Quaternion startRot;
    private MovablePhysics movablePhysics = null;
    private DummyMovable dummyMovable = null;
    private HingeJoint hj = null;
    private Rigidbody rb;
    float Locked = 0;

    public bool Broken
    {
        get
        {
            return broken;
        }
        set
        {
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

    public bool IsBruised;

    /// <summary>
    /// Bruised to 50%, destroyed to 100%
    /// </summary>
    public float forceToBruise = 1.5f;
    public float forceToBreak = 4.0f;
    private void Awake()
    {
        startPos = transform.position;
        startRot = transform.rotation;
        SetMainReferences();

        if (enabled)
            TVList.Add(this);
    }

    private void SetMainReferences()
    {
        movablePhysics = GetComponent<MovablePhysics>();
        dummyMovable = GetComponent<DummyMovable>();
        hj = GetComponent<HingeJoint>();
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Lock countdown: while it is positive, RecalculateForce ignores every hit.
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
        // With the defaults, a 1 kg body at 2 units per second gives 2, which bruises and locks
        // for 0.25 seconds. At 5 units per second it gives 5, which breaks and locks for 1 second.
        // Values at or below 1.5 do nothing.
        force = Mathf.Abs(other.velocity.magnitude * other.mass);

        if (force > forceToBruise)
        {
            MasterAudio.PlaySound("TelevisionDamage");

            if (force > forceToBreak)
            {
                Debug.Log(force);
                Locked = 1;
                Set(true);
            }
            else
            {
                Locked = 0.25f;
                Set(false);
            }

        }
    }
    #region Load
    /// <summary>
    /// Only for Backup
    /// </summary>
    private void SetLayer(string layerName)
    {
        // Applies the layer through the backup component and passes the EnviroUI layer in an
        // array; without that component nothing happens.
        MovableBackup movableBackup = GetComponent<MovableBackup>();
        if (movableBackup != null)
        {
            movableBackup.SetLayer(
                LayerMask.NameToLayer(layerName),
                new int[] { LayerMask.NameToLayer("EnviroUI") },
                false);
            movableBackup.ChangeBackupLayer(
                LayerMask.NameToLayer(layerName),
                false);
        }
    }
    private void LoadDestruction(bool bruised = false, bool destroyed = false)
    {

        DestructibleBase dp = GetComponent<DestructibleBase>();

        // Physics movement is on only for a destroyed TV, and loading sets it explicitly either
        // way.
        dummyMovable.enabled = destroyed;
        movablePhysics.enabled = destroyed;
        IsBruised = bruised;

        if (destroyed)
        {

            uiObject.gameObject.SetActive(false);
            rb.isKinematic = false;
            broken = destroyed;
            Destroy(hj);
            Model.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", FullDestroyed);
            dp.CurrentHP = 0;

            SetLayer("IngredientArea");
        }
        else
        {
            // Loading as bruised plays the break sound and sets the Default layer, which the
            // bruise path in Set does not do.
            if (bruised)
            {
                BruisedTexture.SetActive(true);
                dp.CurrentHP = dp.MaxHP / 2;
                MasterAudio.PlaySound3DAtTransform("TVbreak", transform);
                SetLayer("Default");

            }
        }
    }
    #endregion
    public void Set(bool IsDestroyed)
    {
		if (!enabled) return;
		if (broken) {
			return;
		}
		DestructibleBase dp = GetComponent <DestructibleBase> ();

		// A bruised TV breaks on any further hit, even one below forceToBreak, but the two
		// movement components then stay disabled because IsDestroyed is false.
		if (IsBruised||IsDestroyed) {
            dummyMovable.enabled = IsDestroyed;
            movablePhysics.enabled = IsDestroyed;
			uiObject.gameObject.SetActive(false);
            rb.isKinematic = false;
            broken = true;
            Destroy(hj);
            SetLayer("IngredientArea");
            Model.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", FullDestroyed);
            dp.CurrentHP = 0;
        } else {
            // First bruise: half health and the bruised overlay, while hinge and layer stay as
            // they are.
            BruisedTexture.SetActive(true);
            dp.CurrentHP = dp.MaxHP / 2;
            MasterAudio.PlaySound3DAtTransform("TVbreak", transform);
            IsBruised = true;
        }
    }
    public void Destruct()
    {
        Set(true);
    }

    public ISaveable SaveYourself()
    {
        return new TVDestructionSave().Set(this);
    }

    public class TVDestructionSave : ISaveable
    {
        public int id;
        public bool isBroken;
        public bool isBruised;
        public Vector3 repairPos;
        public Quaternion repairRot;

        public void AfterLoad()
        {
            // Scene objects are matched by ID, so every TV sharing this ID is returned.
            List<TVDestruction> TVDestructions = FindObjectsOfType<TVDestruction>().Where(d => d.BreakableID == id).ToList();

            if (TVDestructions.Count > 1)
            {

                // When there are duplicates and one has physics movement on, each copy with it off
                // is destroyed after its UI is unregistered; copies without a TVUI child are kept.
                if (TVDestructions.Any(d=> d.movablePhysics.enabled))
                {

                    List<GameObject> destObjects = new List<GameObject>();
                    foreach (TVDestruction destruction in TVDestructions)
                    {
                        if (!destruction.movablePhysics.enabled)
                        {
                            destObjects.Add(destruction.gameObject);
                        }

                    }
                    destObjects.ForEach(p =>
                    {
                        TVUI ui = p.GetComponentInChildren<TVUI>(true);
                        if (ui != null)
                        {
                            TVUI.UnregisterUI(ui);
                            DestroyImmediate(p);
                        }
                    });
                }
            }

            // Picks the first entry Unity still treats as alive, skipping copies destroyed just
            // above.
            TVDestruction TVDestruction = TVDestructions.FirstOrDefault(d => d != null && !d.Equals(null));
            if (TVDestruction != null)
            {
                TVDestruction.LoadDestruction(this.isBruised, this.isBroken);
                if (isBroken)
                {
                    // Only a broken TV takes the saved starting pose, so a later repair returns it
                    // to where it stood when saved.
                    SetStart(TVDestruction);
                }
                TVUI ui = TVDestruction.GetComponentInChildren<TVUI>(true);
                if (ui != null)
                {
                    TVUI.RegisterUI(ui);
                }
            }
        }
        private void SetStart(TVDestruction destruction)
        {
            destruction.startRot = repairRot;
            destruction.startPos = repairPos;
        }
        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            // No binary payload: false with the minimum int ID.
            id = Int32.MinValue;
            return false;
        }
        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }

        internal ISaveable Set(TVDestruction tVDestruction)
        {
            id = tVDestruction.BreakableID;
            isBroken = tVDestruction.Broken;
            isBruised = tVDestruction.IsBruised;
            repairPos = tVDestruction.startPos;
            repairRot = tVDestruction.startRot;
            return this;
        }
    }

    #region REPAIR
    public override void OnRepairStart()
    {
        // Repair first returns the TV to its starting pose and makes it kinematic so it stays
        // there.
        transform.position = startPos;
        transform.rotation = startRot;
        rb.isKinematic = true;
        dummyMovable.enabled = false;
        movablePhysics.enabled = false;
        SetLayer("Default");
        this.Model.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", HalfDestroyed);
    }
    public override void OnRepairEnd()
    {
        BruisedTexture.SetActive(false);
        IsBruised = false;
        // Here Broken's setter only writes the field, and clearing Locked lets the next hit be
        // judged at once.
        Broken = false;
        Locked = 0;
        this.uiObject.gameObject.SetActive(true);
        this.Model.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", Normal);
    }
    #endregion
}
