/*
 * Repairs one destructible object in simulation ticks. StartRepair records the company, shows the
 * repair marker with its logo, sets the wear ratio and tells every destructible component the
 * repair began. While repairing, Update adds HP on each sim tick until MaxHP is reached.
 * StopRepair then frees the company's count in RepairMode, hides the marker, ends the components'
 * repair and marks the stand fixed. The nested save class records whether a repair was running and
 * with which company, and restarts it after load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using LanleTix;

/// <summary>
/// Обьекты которые можно отремонтировать
/// Перетаскать это скрипт на все Destructible
/// </summary>
public class Repairable : Clickable
{
    [Header("Repairable")]
    public EGUIRepairMarker guiRepairMarker;
    public List<DestructibleComponent> destructibleComponents;
    public DestructibleBase destructibleBase;

    /// <summary>
    /// Start adds each component's OnRepairStart to this; StartRepair calls the components
    /// directly.
    /// </summary>
    public event System.Action OnStartRepair;

    [HideInInspector]
    public RepairCompany SelectedCompany;

    /// <summary>
    /// watching to change
    /// </summary>
    bool duringRepair;

    /// <summary>
    /// Keeps RepairMode from treating a nearly full object as fixed; cleared when a repair starts.
    /// </summary>
    public bool doorNeedRepair;
    public bool LockedByStandStartState;
    /// <summary>
    /// When set, RepairMode prices the repair from the start-state cost instead of the condition.
    /// </summary>
    public bool NeverRepaired;

    void Start()
    {
        AssignStartAction();
    }

    public bool DuringRepair
    {
        get
        {
            return duringRepair;
        }
    }

    void AssignStartAction()
    {
        //  subscribe on start event
        foreach (var item in destructibleComponents)
        {
            OnStartRepair += (item.OnRepairStart);
        }
    }

    public bool StartRepair(RepairCompany company)
    {
        // A second start while repairing is refused and returns false.
        if (duringRepair)
        {
            return false;
        }

        SelectedCompany = company;
        duringRepair = true;
        //  доре точно починилось
        doorNeedRepair = false;

        guiRepairMarker.gameObject.SetActive(true);
        guiRepairMarker.CompanyLogo.texture = SelectedCompany.Logo;

        destructibleBase.WearingRatio = company.WearingRatioAfterRepair;

        foreach (var item in destructibleComponents)
        {
            item.OnRepairStart();
        }
        return true;
    }

    /// <summary>
    /// На публику HackForTutor
    /// </summary>
    public  void InstantRepair() 
    {
        // Fills HP at once and runs start and end on every component, but leaves duringRepair, the
        // marker and the company count untouched.
        destructibleBase.CurrentHP = destructibleBase.MaxHP;
        foreach (var item in destructibleComponents)
        {
            item.OnRepairStart();
            item.OnRepairEnd();
        }
    }

    float TimeToRepair()
    {
        // HP added per sim tick: base value times the company multiplier, such as 5 * 1.5 = 7.5.
        return Constants.Me.RepairBaseValuePerTick * SelectedCompany.RepairTimeMultipler;
    }

    public RepairableSave SaveYourself()
    {
        return new RepairableSave().Set(this);
    }

    void Update()
    {
        if (duringRepair)
            Repairing();
    }

    void Repairing()
    {
        // HP rises only on frames where StandsManager reports a sim tick, so repair speed follows
        // the tick rate, not the frame rate.
        if (Singleton<StandsManager>.Me.SimTick)
        {
            // таймер на одной итерации
            destructibleBase.CurrentHP += TimeToRepair();
            CheckFinishConditions();
        }
    }

    void CheckFinishConditions()
    {
        // HP can pass MaxHP by up to one tick's amount; it is not clamped here.
        if (destructibleBase.CurrentHP >= destructibleBase.MaxHP)
        {
            StopRepair();
        }
    }

    public void StopRepair()
    {
        // Frees one count at the index of SelectedCompany in the company list.
        Singleton<RepairMode>.Me.CountOfRepair[Singleton<RepairCompanyList>.Me.AvibleCompany.IndexOf(SelectedCompany)]--;

        duringRepair = false;
        guiRepairMarker.gameObject.SetActive(false);

        foreach (var item in destructibleComponents)
        {
            item.OnRepairEnd();
        }

        // The destroyed flag is cleared before the state updates so the stand counts as fixed.
        destructibleBase.IsDestroyed = false;

        Singleton<StandsManager>.Me.UpdateStandState(this.gameObject, StandsManager.StandState.Fixed);

        destructibleBase.UpdateState();
    }

    #region Save

    public class RepairableSave : ISaveable
    {
        public int Id;
        public bool isRepairing;
        public int companyID;
        public bool doorsBroken;

        public RepairableSave Set(Repairable toRepair)
        {
            Id = toRepair.destructibleBase.ID;
            isRepairing = toRepair.DuringRepair;
            if (isRepairing)
            {
                // The company ID is stored only for a running repair; otherwise it keeps its
                // default.
                companyID = toRepair.SelectedCompany.ID;
            }
            return this;
        }

        public void AfterLoad()
        {
            // Finds the live object by destructible ID among the loaded Repairables.
            var toRepair = UnityEngine.Object.FindObjectsOfType<Repairable>().FirstOrDefault((d) => d.destructibleBase.ID == Id);
            if (toRepair != null && toRepair.guiRepairMarker == null)
            {
                // A missing marker is looked up by the same ID among all loaded markers, inactive
                // ones included, and bound back to this object.
                EGUIRepairMarker eGUIRepairMarker = Resources.FindObjectsOfTypeAll<EGUIRepairMarker>().Where((d) => d.ID == toRepair.destructibleBase.ID).FirstOrDefault();
                if (eGUIRepairMarker != null)
                {
                    toRepair.guiRepairMarker = eGUIRepairMarker;
                    toRepair.guiRepairMarker.SetRepairable(toRepair);
                }
            }

            if (toRepair != null)
            {
                if (isRepairing)
                {
                    // Restarts through the Repairable directly, so RepairMode's per-company count
                    // is not raised; an unknown company ID leaves the object idle.
                    var findedCompany = Singleton<RepairCompanyList>.Me.AvibleCompany.FirstOrDefault((d) => d.ID == companyID);
                    if (findedCompany != null)
                        toRepair.StartRepair(findedCompany);
                }
            }
        }

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            // Returns false with no binary payload for this save.
            id = this.Id;
            data = null;

            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
    #endregion
}
