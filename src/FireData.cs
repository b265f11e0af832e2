/*
 * Holds tuning values for fire, sprinklers, lights, explosions and fire particles in an asset
 * created from the editor's asset menu. The fire manager exposes one of these assets as its Data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "FireData", menuName = "FireData")]
public class FireData : ScriptableObject
{
    [Header("Particles")]
    [Tooltip("Particles for non-floor objects")]
    public ParticleSystem MovableFireParticles;

    [Tooltip("Particles for only floor objects")]
    public ParticleSystem FloorFireParticles;

    [Tooltip("Explosion particles")]
    public ParticleSystem ExplosionParticles;

    [Header("Fire settings")]
    [Tooltip("Time period between increasing trigger radius")]
    public float IncreaseHeatTriggersTime;

    [Tooltip("Value determing increasing trigger radius")]
    public float IncreaseHeatTriggersSpeed;

    [Tooltip("Max trigger radius")]
    public float MaxHeatTriggerRadius;

    [Tooltip("Multiplier fore heat power")]
    public float IncreaseHeatPower;

    [Header("Sprinklers settings")]
    [Tooltip("Overall heat treshold after which spriklners are activate")]
    [Range(0f, 1f)]
    public float MaxHeatTresholdForSprinklers;

    [Tooltip("Sprinklers working time after activation")]
    public float SprinklersWorkingTime;

    [Header("Lights settings")]
    [Tooltip("Based on max heat treshold for sprinkers")]
    public float TresholdToTurnOffAllLights;

    [Header("Explosions settings")]
    [Tooltip("Temperature treshold to explode")]
    public float ExplodeTemperature;
    [Tooltip("Layers to detect objects during explosion")]
    public LayerMask ExlposionLayers;


    [Header("Particles settings")]
    [Tooltip("Rate over time for fire particles. By defalut is 40")]
    public float RateOverTimeRef = 40;
    [Tooltip("Trigger area to calculated target rate over time. By default is 0.1575")]
    public float TriggerAreaRef = 0.1575f;
    [Tooltip("Rate over time for soot particles. By default is 10")]
    public float SootRateOverTimeRef = 10;
}
