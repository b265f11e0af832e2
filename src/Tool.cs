/*
 * Provides the base for equipment that can be placed somewhere: every instance registers with
 * ToolsManager in Awake, and the activation, container and creation hooks do nothing or return
 * false until a subclass overrides them.
 */
using System.Collections.Generic;
using UnityEngine;
using LanleTix;

/// <summary>
/// Tool - любое оборудование,которое можно куда-то положить.
/// </summary>
public class Tool : Clickable, IActivable, IInstantiable<Tool>, IOwnerable

{
    [Header("Tool")] public List<SpawnPoint> spawnPoints;
    public int id;
    public float cost;
    public UtensilCategory category = UtensilCategory.Other;
    /// <summary>
    /// The first entry of spawnPoints is the main one; an empty list gives null.
    /// </summary>
    public virtual SpawnPoint MainSpawnPoint => spawnPoints.Count > 0 ? spawnPoints[0] : null;

    public Stand Owner { get; set; }

    public override void Awake()
    {
        base.Awake();
        //Регистрация в Listeners
        Singleton<ToolsManager>.Me.RegisterNonZeroTool(this);
    }

    public virtual void Activate(WorkStand activator)
    {
    }

    public virtual void Deactivate(WorkStand deactivator)
    {
    }

    public virtual bool CanInteractWith(Container c)
    {
        return false;
    }

    public Tool GetInstance()
    {
        return Instantiate(gameObject).GetComponent<Tool>();
    }

    public virtual void OnCreate(SpawnPoint where)
    {
    }
}
