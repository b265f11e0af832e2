/*
 * Models one burnable spot: its box collider catches fire when a heat trigger touches it, and its
 * own child heat trigger grows while it burns. Each fire registers with FireManager in Start,
 * reads tuning values from FireManager.Me.Data and gets particle prefabs from it. Update
 * periodically widens the child sphere trigger and raises its heat while a linked
 * ThermalAreaChecker is active, calling Play, which spawns particles the first time. When a
 * checker goes inactive, the fire stops burning, fades its particles and removes the Rigidbody
 * that Play added.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public enum FireType
{
    MovableObject,
    FloorObject
}

public enum BurnableObjectType
{
    Floor,
    Table
}

/// <summary>
/// The BoxCollider's transform scale sizes the particle shapes and the emission area.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
public class Fire : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem _customParticles;

    /// <summary>
    /// The instance spawned by CreateParticles. While it is null no particles exist, and Play uses
    /// that to decide whether to spawn them.
    /// </summary>
    public ParticleSystem Particle { get; set; }
    public FireType FireType;
    public BurnableObjectType BurnableObjectType;
    public List<ThermalAreaChecker> ThermalAreaCheckers;
    public bool IsBurning { get; set; }
    /// <summary>
    /// FireManager.PlayFire looks fires up by this value, and AssingIDtoAll numbers the fires in
    /// the scene.
    /// </summary>
    public int ID;

    private HeatTrigger _fireHeatTrigger;
    private BoxCollider _collider;
    /// <summary>
    /// Cached once in Start, so later scale changes do not change the emission rate.
    /// </summary>
    private float _colliderArea;
    /// <summary>
    /// Time of the last heat tick; the growth logic in Update runs at most once per
    /// IncreaseHeatTriggersTime seconds.
    /// </summary>
    private float _lastTime;

    public float fireParticleMultiplier = 1f;

    private void Awake()
    {
        _collider = GetComponent<BoxCollider>();
        _fireHeatTrigger = GetComponentInChildren<HeatTrigger>();
    }

    void Start ()
    {
        FireManager.Me.Register(this);
        _colliderArea = CalculateColliderArea();
    }

    /// <summary>
    /// Ignites only from a trigger collider that carries a HeatTrigger which can set fire and has
    /// positive heat. Floor fires also need FireManager.FloorIsBurnable; tables ignite regardless.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {   
        if (other.isTrigger)
        {
            var heatTrigger = other.gameObject.GetComponent<HeatTrigger>();
            if (heatTrigger != null && heatTrigger.CanSetFire && heatTrigger.Heat > 0f)
            {
                if (BurnableObjectType == BurnableObjectType.Floor)
                {
                    if (FireManager.Me.FloorIsBurnable)
                    {
                        IsBurning = true;
                    }
                }
                else
                {
                    IsBurning = true;
                }
            }
        }
    }

    public void Update ()
    {
        var data = FireManager.Me.Data;

        if (Time.time - _lastTime > data.IncreaseHeatTriggersTime)
        {
            // Stamped before the burning checks, so even a fire that is not burning re-evaluates
            // only once per interval.
            _lastTime = Time.time;

            if (IsBurning == false || _fireHeatTrigger == null)
                return;

            SphereCollider heatTrigger = _fireHeatTrigger.SphereTrigger;
            if (heatTrigger == null)
                return;

            if (ThermalAreaCheckers != null && ThermalAreaCheckers.Count > 0)
            {
                // Each active checker adds one increment, so two active checkers grow the radius
                // twice per tick. Example: speed 0.5, max radius 2 and one checker reach radius 2
                // after four ticks; heat then stays at IncreaseHeatPower times 2.
                foreach (var thermalAreaChecker in ThermalAreaCheckers.Where(x => x != null))
                {
                    if (thermalAreaChecker.Active && thermalAreaChecker.currentHeatTrigger.Heat > 0f)
                    {
                        heatTrigger.enabled = true;
                        heatTrigger.radius += data.IncreaseHeatTriggersSpeed;
                        heatTrigger.radius = Mathf.Clamp(heatTrigger.radius, 0f, data.MaxHeatTriggerRadius);
                        _fireHeatTrigger.constHeat = data.IncreaseHeatPower * Mathf.Clamp(heatTrigger.radius, 0f, float.MaxValue);
                        Play();
                    }
                    
                    if (!thermalAreaChecker.Active && heatTrigger != null)
                    {
                        heatTrigger.enabled = false;
                        heatTrigger.radius = 0f;
                    }

                    // Runs for each checker in turn, so any inactive checker in the list sets
                    // IsBurning to false and zeroes heat, whatever the other checkers report.
                    if (!thermalAreaChecker.Active)
                    {
                        IsBurning = false;
                        _fireHeatTrigger.constHeat = 0f;
                        Stop();
                    }
                }
            }
        }
        
    }

    /// <summary>
    /// Does its work only while Particle is null, so the repeated calls from Update return at once
    /// after the first. Custom particles are used as they are; only the manager's prefabs get their
    /// shape and emission sized here.
    /// </summary>
    public void Play()
    {
        if (Particle == null)
        {
            CreateParticles();

            if (_customParticles == null)
            {
                FireData data = FireManager.Me.Data;
                float width = data.TriggerAreaRef;
                float rate = data.RateOverTimeRef;

                foreach (var particle in Particle.GetComponentsInChildren<ParticleSystem>())
                {
                    var shape = particle.shape;
                    var emission = particle.emission;

                    // Soot systems (those with a Brush) use their own rate; every other system
                    // uses the fire rate.
                    rate = data.RateOverTimeRef;
                    if (particle.GetComponent<Brush>() != null)
                    {
                        rate = data.SootRateOverTimeRef;
                    }

                    // apply scale to proper particle system
                    shape.scale = _collider.transform.localScale;
                    // Example: localScale (2, 3, 1) with multiplier 1 gives area 6; with rate 10
                    // and TriggerAreaRef 3, emission becomes 20.
                    emission.rateOverTimeMultiplier = _colliderArea * rate / width;
                    particle.Play();
                }
            }

            var heatTrigger = _fireHeatTrigger.SphereTrigger;

            if (heatTrigger != null)
            {
                // Unity raises trigger events only when one of the two colliders has a Rigidbody.
                // Freezing all constraints keeps physics from moving the sphere. Stop removes this
                // body again.
                var body = heatTrigger.gameObject.AddComponent<Rigidbody>();
                body.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
    }

    private void CreateParticles()
    {
        var usedParticleSystem = _customParticles == null ? FireManager.Me.GetParticleByType(FireType) : _customParticles;
        Particle = FireManager.Me.CreateParticle(usedParticleSystem, transform);
    }

    /// <summary>
    /// Fades each particle system's emission multiplier to zero over SprinklersWorkingTime. When a
    /// fade completes, it schedules that system's GameObject for destruction after the same delay
    /// again, so the particles go away after about twice that time.
    /// </summary>
    public void Stop()
    {
        if (Particle != null)
        {
            FireData fData = FireManager.Me.Data;
            float rate = fData.RateOverTimeRef;
            ParticleSystem[] particles = Particle.GetComponentsInChildren<ParticleSystem>();
            
            for (int i = 0; i < particles.Length; i++)
            {
                var particle = particles[i];

                var pEmission = particle.emission;

                if (particle.GetComponent<Brush>() != null)
                {
                    rate = fData.SootRateOverTimeRef;
                }

                DOTween.To(() => { return pEmission.rateOverTimeMultiplier; }, x => pEmission.rateOverTimeMultiplier = x, 0f, fData.SprinklersWorkingTime).OnComplete(() =>
                {
                    Destroy(particle.gameObject, fData.SprinklersWorkingTime);
                });
            }
        }
        

        var heatTrigger = _fireHeatTrigger.SphereTrigger;
        if (heatTrigger != null)
        {
            var body = heatTrigger.gameObject.GetComponent<Rigidbody>();
            if (body != null)
            {
                Destroy(body);
            }
        }
    }

    /// <summary>
    /// Uses only the x and y of the scale, so depth has no effect on emission.
    /// </summary>
    private float CalculateColliderArea()
    {
        Vector3 scale = _collider.transform.localScale;
        float newScale = (scale.x * scale.y);
        return newScale * fireParticleMultiplier;
    }

    private void OnDestroy()
    {
        FireManager.Me.Unregister(this);
    }

    /// <summary>
    /// Editor helper that replaces the list with the ThermalAreaChecker on this GameObject. It
    /// leaves the list untouched when none is found, and the list must already exist.
    /// </summary>
    [ContextMenu("Get thermal area checker")]
    public void GetThermalAreaChecker()
    {
        ThermalAreaChecker thermalAreaChecker = GetComponent<ThermalAreaChecker>();

        if (thermalAreaChecker != null)
        {
            ThermalAreaCheckers.Clear();
            ThermalAreaCheckers.Add(thermalAreaChecker);
        }
    }
}
