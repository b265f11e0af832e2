/*
 * A singleton that tracks all Fire, FireSprinkler, FireLight and LightSwitch components, which add
 * and remove themselves through Register and Unregister. Each frame it derives OverallBurnHeat
 * from the share of fires that are burning floor fires. It also plays the fire sound at the
 * average burning position and, past configured thresholds, starts sprinklers, switches lights and
 * stops floor fires. Other members serve tuning data and particle prefabs, spawn particle
 * instances, restore a fire by ID and build a save object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DarkTonic.MasterAudio;
using LanleTix;

public class FireManager : Singleton<FireManager>
{
    [SerializeField]
    private FireData _data;
    public bool FloorIsBurnable;

    /// <summary>
    /// When nothing is assigned, logs an error, loads the FireData asset at the Resources path
    /// FireData/FireData and caches it in the field.
    /// </summary>
    public FireData Data { get {
            if (_data == null)
            {
                Debug.LogErrorFormat("{0} should have attached fire data. Load default fire data.", gameObject.name);
                _data = Resources.Load<FireData>("FireData/FireData");
            }
            return _data;
        } } 

    /// <summary>
    /// The fallback only fills Data's field. The returned system always comes from QualityManager's
    /// FireMovable VFX; FloorFireParticle below works the same way with FireFloor.
    /// </summary>
    public ParticleSystem MovableFireParticle { get
        {
            if (Data.MovableFireParticles == null)
            {
                Debug.LogErrorFormat("{0} should have attached movable fire particle system. Load default particles.", Data.name);
                Data.MovableFireParticles = Resources.Load<ParticleSystem>("FireData/Particles/DefaultFire");
            }

            return QualityManager.Me.GetVFX(VFXType.FireMovable).GetParticleSystem();
        } }

    public ParticleSystem FloorFireParticle { get
        {
            if (Data.FloorFireParticles == null)
            {
                Debug.LogErrorFormat("{0} should have attached floor fire particle system. Load default particles.", Data.name);
                Data.FloorFireParticles = Resources.Load<ParticleSystem>("FireData/Particles/DefaultFire");
            }
            return QualityManager.Me.GetVFX(VFXType.FireFloor).GetParticleSystem();
        } }

    /// <summary>
    /// Has no fallback: it logs and returns whatever is assigned, which may be null.
    /// </summary>
    public ParticleSystem ExplosionParticle { get
        {
            if (Data.ExplosionParticles == null)
            {
                Debug.LogErrorFormat("{0} should have attached explosion particle system. Load default particles.", Data.name);
            }
            return Data.ExplosionParticles;
        } }

    private List<FireSprinkler> _sprinklers;
    public bool IsAnySpriklerActive { get { return _sprinklers.Any(value => value.SprinklerActive); } }

    private List<Fire> _fires;
    private List<FireLight> _fireLights;
    private List<LightSwitch> _lightSwitches;
    public float OverallBurnHeat { get; private set; }

    public Transform soundPosition;
    private bool soundWasActivated = false;

    private void Update()
    {
        // _fires stays null until a Fire registers; treat that as no fires.
        int fireCount = _fires == null ? 0 : _fires.Count();

        if (fireCount == 0)
            return;

        // Counted as a float so the division below is not integer division. Example: 2 burning
        // floor fires among 8 registered fires give 0.25. The denominator also counts table fires.
        float burningCount = _fires.Count(x => x.BurnableObjectType == BurnableObjectType.Floor && x.IsBurning);

        OverallBurnHeat = burningCount / fireCount;
        
        if (OverallBurnHeat == 0f)
        {
            MasterAudio.FadeOutAllOfSound("Fire", 2f);
            soundWasActivated = false;
            return;
        }
        else
        {
            // soundWasActivated makes the sound start once per burning period; it starts again
            // only after the heat has dropped to zero.
            if (!soundWasActivated && IsAnyFireBurining())
            {
                MasterAudio.PlaySound3DFollowTransform("Fire", soundPosition);
                soundWasActivated = true;
            }
        }
        
        CalculateSoundPosition();

        // Example: a heat of 0.25 gives a group volume of 1.25.
        MasterAudio.SetGroupVolume("Fire", OverallBurnHeat * 5f);

        // Sprinklers that are already running are skipped, so each gets one ActivateSprinkler call
        // per activation.
        if (_sprinklers != null && _sprinklers.Count > 0 && OverallBurnHeat >= _data.MaxHeatTresholdForSprinklers)
        {
            foreach (var sprinkler in _sprinklers)
            {
                if (!sprinkler.SprinklerActive)
                {
                    sprinkler.ActivateSprinkler(_data.SprinklersWorkingTime);
                }
            }
        }

        if (_lightSwitches != null && _lightSwitches.Count > 0 && OverallBurnHeat >= _data.TresholdToTurnOffAllLights)
        {
            foreach (LightSwitch _switch in _lightSwitches)
            {
                // Once heat reaches TresholdToTurnOffAllLights, sets sw.Mode to 0 on every
                // registered switch.
                _switch.sw.Mode = 0;
            }
        }
            
        // too much fire burning on the floor turn it off 
        if(OverallBurnHeat >= _data.MaxHeatTresholdForSprinklers)
        {
            // Calls StopFire on every checker of every floor fire. OverallBurnHeat is zeroed only
            // when at least one such checker exists.
            var floorFires = _fires.Where(x => x.BurnableObjectType == BurnableObjectType.Floor);
            foreach (Fire fire in floorFires)
            {
                foreach (var thermalAreaChecker in fire.ThermalAreaCheckers.Where(x => x != null))
                {
                    thermalAreaChecker.StopFire();
                    OverallBurnHeat = 0f;
                }
            }
        }

    }

    /// <summary>
    /// Averages the positions of all burning fires of any type; with none burning, the result is
    /// the world origin. Creates a bare GameObject to carry the position when none is assigned.
    /// </summary>
    private void CalculateSoundPosition()
    {
        Vector3 position = Vector3.zero;
        int count = 0;
        for (int i = 0; i < _fires.Count; i++)
        {
            if (_fires[i].IsBurning)
            {
                position += _fires[i].transform.position;
                count++;
            }
        }
        if (count > 0)
        {
            position *= (1f / count);
        }
        if (soundPosition == null)
        {
            soundPosition = new GameObject().transform;        
        }
        soundPosition.position = position;
    }

    public bool IsAnyFireBurining()
    {
        foreach (Fire fire in _fires)
        {
            if (fire.IsBurning)
            {
                return true;
            }
        }
        return false;
    }

    public ParticleSystem GetParticleByType(FireType type)
    {
        return type == FireType.MovableObject ? MovableFireParticle : FloorFireParticle;
    }

    public List<Fire> GetFiresInRange(Vector3 lightPosition, float range)
    {
        return _fires.Where(x => x.BurnableObjectType == BurnableObjectType.Floor).Where(x => Vector3.Distance(lightPosition, x.transform.position) <= range).ToList();
    }

    /// <summary>
    /// Sets the local transform after parenting, so the instance sits at the parent's origin, takes
    /// its orientation and inherits its scale.
    /// </summary>
    public ParticleSystem CreateParticle(ParticleSystem particle, Transform parent)
    {
        var newParticle = Instantiate(particle);
        newParticle.transform.SetParent(parent);
        newParticle.transform.localScale = Vector3.one;
        newParticle.transform.localRotation = Quaternion.identity;
        newParticle.transform.localPosition = Vector3.zero;
        return newParticle;
    }

    /// <summary>
    /// The ID must match a registered fire, and Find returns the first match. Simulate advances the
    /// newly created particles by time seconds so they appear to have been burning already; Play
    /// then resumes them.
    /// </summary>
    public void PlayFire(int id, float time)
    {
        var fire = _fires.Find(x => x.ID == id);
        fire.Play();
        fire.Particle.Simulate(time);
        fire.Particle.Play();
        fire.IsBurning = true;
    }

    /// <summary>
    /// Lists are created on first registration, so Unregister before any registration
    /// hits null.
    /// </summary>
    public void Register(object item)
    {
        // Dispatches on runtime type. Other types are ignored, and registering the same object
        // twice adds it twice.
        if (item is Fire)
        {
            _fires = _fires == null ? new List<Fire>() : _fires;
            _fires.Add(item as Fire);
        }
        else if (item is FireSprinkler)
        {
            _sprinklers = _sprinklers == null ? new List<FireSprinkler>() : _sprinklers;
            _sprinklers.Add(item as FireSprinkler);
        }
        else if (item is FireLight)
        {
            _fireLights = _fireLights == null ? new List<FireLight>() : _fireLights;
            _fireLights.Add(item as FireLight);
        }
        else if (item is LightSwitch)
        {
            _lightSwitches = _lightSwitches == null ? new List<LightSwitch>() : _lightSwitches;
            _lightSwitches.Add(item as LightSwitch);
        }
    }

    /// <summary>
    /// Does nothing to a list when the object was never added to it.
    /// </summary>
    public void Unregister(object item)
    {
        if (item is Fire)
        {
            _fires.Remove(item as Fire);
        }
        else if (item is FireSprinkler)
        {
            _sprinklers.Remove(item as FireSprinkler);
        }
        else if (item is FireLight)
        {
            _fireLights.Remove(item as FireLight);
        }
        else if (item is LightSwitch)
        {
            _lightSwitches.Remove(item as LightSwitch);
        }
    }

    /// <summary>
    /// Passes the live list of registered fires to FireSave.
    /// </summary>
    public FireSave SaveYourself()
    {
        return new FireSave(_fires);
    }
    
    /// <summary>
    /// Editor helper that numbers the active Fire components in the scene 0, 1, 2 and so on, in
    /// FindObjectsOfType order, so that every fire has a distinct ID for PlayFire.
    /// </summary>
    [ContextMenu("Assign unique ID to all fires on scene")]
    public void AssingIDtoAll()
    {
        List<Fire> allFires = FindObjectsOfType<Fire>().ToList();
        int id = 0;

        foreach (Fire fire in allFires)
        {
            fire.ID = id;
            id++;
        }
    }
}
