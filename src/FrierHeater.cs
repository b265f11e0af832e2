/*
 * A deep fryer heat source. Coroutines fill or drain oil by moving the Oil object, and IsFilled
 * decides which of two heat objects sits at its start position. Heat reads the switch at full
 * value when the fryer is filled and divided by bakeDivider when it is dry. The switch drives the
 * emission and the indicator light. Trigger counts of product parts drive oil wear and sparks, and
 * FrierSaver restores this state by ID after a load.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections.Generic;
using System.Collections;
using System;
using Object = UnityEngine.Object;

public class FrierHeater : WorkStand, IHeater
{
    [Header("FrierHeater")]
    public int frierHeaterID;

    public Switch sw;
    public Renderer frierRenderer;

    public Renderer lightIndicator;
    private Material lightIndicatorMaterial;
    private Tweener lightIndicatorTween;

    public GameObject Oil;
    /// <summary>
    /// Seconds spent frying, counted while the fryer is filled, switched on and holding at least
    /// one part.
    /// </summary>
    public float OilWear;

    /// <summary>
    /// Blocks a second fill or drain while one is running.
    /// </summary>
    bool OilDispenserWorkingNow;
    public float bakeDivider = 10f;
    [SerializeField]
    ParticleSystem _oilSparks;

    Vector3 OilHeatZero;
    Vector3 BakingHeatZero;

    public float OilFillingSpeed = 1f;

    bool isFilled;
    public bool IsFilled { get
        {
            return isFilled;
        }
        set
        {

            // Objects move only when the value changes. When filled, OilHeat is at its start
            // position and BakingHeat is 10 units below; when dry, the reverse. This relies on
            // Start having recorded both start positions.
            if (isFilled != value)
            {
                if(value)
                {
                    OilHeat.transform.position = OilHeatZero;
                    BakingHeat.transform.position = new Vector3(BakingHeatZero.x, BakingHeatZero.y - 10, BakingHeatZero.z);
                }
                else
                {
                    OilHeat.transform.position = new Vector3(OilHeatZero.x, OilHeatZero.y - 10, OilHeatZero.z);
                    BakingHeat.transform.position = BakingHeatZero;
                }
            }           
            isFilled = value;          
        }
    }

    int ProductCountInFrier;
    float MaxSize = 1.75f;
    float Pivot = 1f;

    bool IsOn;
    public GameObject OilHeat;
    public GameObject BakingHeat;

    public List<GameObject> ProductsInOil;

    public event Action<bool> OnHeat;

    public float Heat
    {
        get
        {
            // Example: a switch value of 200 with bakeDivider 10 gives 200 when filled and 20 when
            // dry.
            if (IsFilled) 
                return sw != null ? sw.Value : 0;
            else
                return sw != null ? sw.Value / bakeDivider : 0;
        }
    }

    public override void Awake()
    {
        // This matches the default value, so nothing moves before Start records the positions.
        IsFilled = false;
        base.Awake();

        lightIndicatorMaterial = lightIndicator.material;
        sw.OnSwitchOn += () => Set(true);
        sw.OnSwitchOff += () => Set(false);
    }

    void Start()
    {
        OilHeatZero = OilHeat.transform.position;
        BakingHeatZero = BakingHeat.transform.position;
        // The fryer starts dry, so the oil heat object is hidden below.
        OilHeat.transform.position = new Vector3(OilHeatZero.x, OilHeatZero.y - 10, OilHeatZero.z);
    }

    public virtual void Update()
    {
        if(IsFilled && IsOn && ProductCountInFrier > 0)
        {
            OilWear += Time.deltaTime;

            if (_oilSparks != null && !_oilSparks.isPlaying)
            {
                _oilSparks.Play();
            }
        }
        else
        {
            if (_oilSparks != null && _oilSparks.isPlaying)
            {
                _oilSparks.Stop();
            }
        }
    }

    /// <summary>
    /// OnHeat is raised before IsOn changes. The old indicator tween is killed so fast toggles do
    /// not fight each other.
    /// </summary>
    private void Set(bool on)
    {
        if (OnHeat != null)
            OnHeat(on);

        IsOn = on;
        var mat = frierRenderer.material;

        if (on) mat.SetFloat("_EmissionToggle", 1);
        else mat.SetFloat("_EmissionToggle", 0);

        frierRenderer.material = mat;

        lightIndicatorTween.Kill();
        lightIndicatorTween = lightIndicatorMaterial.DOColor(on ? Color.white : Color.black, "_EmissionColor", 0.1f);
    }

    public void StartFillingByOil()
    {
        if (!OilDispenserWorkingNow && !IsFilled)
        {
            StartCoroutine(Filling());
        }
    }

    public void StartDumping()
    {
        if (!OilDispenserWorkingNow && IsFilled)
        {
            StartCoroutine(Dumping());
        }
    }

    public void InstantFill()
    {
        // Moves the oil up by the same total as a full Filling loop: with Pivot 1, that is 1.75 ×
        // OilFillingSpeed units.
        Oil.transform.Translate(Vector3.up * MaxSize * Pivot * OilFillingSpeed);
    }

    IEnumerator Filling()
    {
        MasterAudio.PlaySound3DAtTransformAndForget("OilPump", transform);

        OilDispenserWorkingNow = true;
        // The oil rises only after a 1.5 s wait.
        yield return new WaitForSeconds(1.5f);
        float size = 0;
        Oil.SetActive(true);
        // With Pivot 1 and MaxSize 1.75, the rise lasts about 1.75 s. IsFilled turns true only at
        // the end, so Heat stays at the dry value while filling.
        while (size < MaxSize)
        {
            size += Time.deltaTime * Pivot;
            Oil.transform.Translate(Vector3.up * Time.deltaTime * Pivot * OilFillingSpeed);
            yield return new WaitForEndOfFrame();
        }
        OilDispenserWorkingNow = false;
        IsFilled = true;
    }


    IEnumerator Dumping()
    {
        MasterAudio.PlaySound3DAtTransformAndForget("OilDrain", transform);

        OilDispenserWorkingNow = true;
        float size = 0;
        Oil.SetActive(true);
        while (size < MaxSize)
        {
            size += Time.deltaTime * Pivot;
            Oil.transform.Translate(Vector3.down * Time.deltaTime * Pivot * OilFillingSpeed);
            yield return new WaitForEndOfFrame();
        }
        OilDispenserWorkingNow = false;
        IsFilled = false;
    }

    /// <summary>
    /// Enter and exit are counted in pairs for product parts only; Update reads the count.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.GetComponent<IMovable>() is ProductPart)
        {
            ProductCountInFrier++;     
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.GetComponent<IMovable>() is ProductPart)
        {
            ProductCountInFrier--;       
        }
    }

    // Saver part
    public ISaveable SaveYourself()
    {
        return new FrierSaver()
        {
            id = frierHeaterID,
            OilWear = OilWear,
            isFilled = isFilled,
            productCountInFrier = ProductCountInFrier,
        };
    }

    IEnumerator OilWearing()
    {
        OilWear += Time.deltaTime;
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// AfterLoad applies the saved values to each FrierHeater whose ID matches. Setting IsFilled
    /// moves the heat objects, and InstantFill raises the oil level for a filled fryer.
    /// </summary>
    public class FrierSaver : ISaveable
    {
        public int id;
        public bool isFilled;
        public int productCountInFrier;
        public float OilWear;

        public void AfterLoad()
        {
            var frier = Object.FindObjectsOfType<FrierHeater>();
            if (frier != null)
            {
                foreach (FrierHeater f in frier)
                {
                    if (f.frierHeaterID == id)
                    {
                        f.OilWear = OilWear;
                        f.IsFilled = isFilled;
                        if (isFilled) f.InstantFill();
                        f.ProductCountInFrier = productCountInFrier;
                    }
                }
            }
        }

        public void BeforeSave()
        {
        }

        /// <summary>
        /// This saver has no binary data, so it returns false.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = Int32.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
}
