/*
 * While active, casts a ray from the camera each frame for repairable objects within 2 units, and
 * uses the hit to drive the repair window, the cursor icon and the start or stop of repairs.
 * RepairableAction picks the icon and window contents for the hit. A left click either starts a
 * repair, charging its price and sending the achievement event, or tries to stop one in progress.
 * CountOfRepair keeps one running-repair count per company, indexed like RepairCompanyList's list;
 * it is raised when a repair starts here and lowered when Repairable stops. TurnOn and TurnOff
 * toggle the mode together with the kitchen's click input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

/// <summary>
/// Manage repair process
/// </summary>
public class RepairMode : Singleton<RepairMode>
{
    /// <summary>
    /// Stand ids blocked from repair; StartRepair logs and returns for them before charging.
    /// </summary>
    public static List<int> cannotRepairWithID = new List<int>();

    bool isActive;

    public enum IconMode
    {
        CantAfford,
        Repair,
        Fixed,
        None
    }

    public IconMode iconMode;
    public LayerMask repairableMask;

    bool CompanyListIsActive;

    Repairable lastRepairable;

    /// <summary>
    /// Start fills this with a zero per available company.
    /// </summary>
    public List<int> CountOfRepair = new List<int>();

    public static event Action<int> OnRepair; 

    public bool IsActive
    {
        get
        {
            return isActive;
        }
        set
        {
            // Closes the repair window only on a switch from active to inactive.
            if (value != isActive && !value)
            {
                GUIKitchen.Me.repairMode.CloseWindow();
            }
            isActive = value;
        }
    }

    void Start()
    {
        for (int i = 0; i < Singleton<RepairCompanyList>.Me.AvibleCompany.Count; i++)
        {
            CountOfRepair.Add(0);
        }
    }

    void Update()
    {
        if (GameManager.Paused)
        {
            return;
        }

        if (IsActive)
        {
            RaycastHit hit = new RaycastHit(); 

            // The hit must also carry the Repairable tag below; a tagged hit without a Repairable
            // component reaches RepairableAction as null and logs an error.
            bool hitResult = Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, 2f, repairableMask);
            Repairable hitSelectable = hit.transform == null ? null : hit.transform.GetComponent<Repairable>();

            if (lastRepairable)
            {
                // Un-hovers the previous target when the ray leaves it or lands on a different
                // one.
                if (!hitSelectable || hitSelectable != lastRepairable)
                {
                    // reset last
                    lastRepairable.OnHover(false, false);
                }
            }

            if (hitResult && hit.transform.gameObject.tag == "Repairable")
            {
                RepairableAction(hitSelectable);
            }
            else
            {
                iconMode = IconMode.None;

                if (CompanyListIsActive)
                {
                    GUIKitchen.Me.repairMode.CloseWindow();
                    CompanyListIsActive = false;
                }
            }

            // Cancel opens the pause menu while repair mode is on.
            if (JoyfulInput.GetButtonDown("Cancel"))
            {
                GUIKitchen.Me.pauseMenu.OpenWindow();
            }
        }
        else
        {
            iconMode = IconMode.None;
        }
    }

    public void StartRepair(Repairable r, bool withoutChangeCash = false)
    {
        // Blocked ids return before any cash change or count increase.
        if (r.gameObject.GetComponent<WorkStand>() != null && cannotRepairWithID.Contains(r.gameObject.GetComponent<WorkStand>().id))
        {
            Debug.LogError(string.Format("Cannot repair {0} yet (tutorial is {1}).", r.gameObject.GetComponent<WorkStand>().name, FirstPlayTutorial.Active ? "active" : "inactive"));
            return;
        }

        if (!withoutChangeCash)
        {
            // The price is applied as a negative cash change.
            PlayerStats.Me.ChangeCash(-GetRepairCashValue(r), PlayerStats.CashType.REPAIR);
        }

        if (!Singleton<SandboxManager>.Me.IsSandBox)
        {
            // Sandbox games skip the achievement event.
            Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Repair, GetRepairCashValue(r));
        }

        StartRepair(r);
    }

    public void StartRepairWithCustomCost(Repairable r, float price)
    {
        // The price is added to cash as given, without negation, and no repair is started or
        // counted here.
        PlayerStats.Me.ChangeCash(price, PlayerStats.CashType.REPAIR);

        if (!Singleton<SandboxManager>.Me.IsSandBox)
        {
            Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.Repair, price);
        }
    }

    void StartRepair(Repairable r)
    {
        // Counts one running repair for the selected company; Repairable.StopRepair lowers the
        // count at the company's list index.
        CountOfRepair[Singleton<RepairCompanyList>.Me.SelectedCompanyID]++;

        r.StartRepair(Singleton<RepairCompanyList>.Me.SelectedToHire);
        r.SelectedCompany = Singleton<RepairCompanyList>.Me.SelectedToHire;

        WorkStand workStand = r.GetComponent<WorkStand>();
        if (workStand != null && OnRepair != null)
        {
            OnRepair.Invoke(workStand.id);
        }
    }

    public void TryStopRepair(Repairable r)
    {
        // PercentageCondition is a 0 to 1 fraction, scaled to compare with the percent threshold:
        // 0.6 becomes 60.
        if (r.destructibleBase.PercentageCondition * 100 > Constants.Me.PercentageConditionNeededToStopRepair)
        {
            r.StopRepair();
        }
    }

    public void CloseRepairMode()
    {
    }

    public void RepairableAction(Repairable r)
    {
        if (r == null)
        {
            Debug.LogError("Repairable object require Repairable script");
            return;
        }

        // Above 99% with the door intact counts as fixed; no window is shown.
        if (r.destructibleBase.PercentageCondition > 0.99f && !r.doorNeedRepair)
        {
            iconMode = IconMode.Fixed;
            return;
        }

        if (r.LockedByStandStartState)
        {
            iconMode = IconMode.CantAfford;
            return;
        }

        // is repairing
        if (r.DuringRepair)
        {
            // close window
            GUIKitchen.Me.repairMode.CloseWindow();
            CompanyListIsActive = false;

            if (JoyfulInput.GetButtonDown("LeftClick"))
            {
                TryStopRepair(r);
            }
            return;
        }

        // OK
        if (r.NeverRepaired)
        {
            // Never-repaired objects show 0% and the start-state cost, with the time taken from
            // the first company, not the selected one.
            GUIKitchen.Me.repairMode.UpdateWindowInfo(0, StandsStartStateManager.Me.GetCost(r),
                (int)GetRepairTime(Singleton<RepairCompanyList>.Me.AvibleCompany[0], r));
        }
        else
        {
            GUIKitchen.Me.repairMode.UpdateWindowInfo((int)(r.destructibleBase.PercentageCondition * 100), GetRepairCashValue(r),
                                              (int)GetRepairTime(Singleton<RepairCompanyList>.Me.SelectedToHire, r));
        }

        r.OnHover(true);
        lastRepairable = r;

        if (!CompanyListIsActive)
        {
            GUIKitchen.Me.repairMode.OpenWindow();
            CompanyListIsActive = true;
        }

        // A repair is offered only when cash is strictly above the price and the selected company
        // is below its MaxRepairCount of running repairs.
        if (PlayerStats.Me.Cash > GetRepairCashValue(r) && CountOfRepair[Singleton<RepairCompanyList>.Me.SelectedCompanyID] < Singleton<RepairCompanyList>.Me.SelectedToHire.MaxRepairCount)
        {
            // A zero deltaTime, as when the time scale is zero, leaves the icon unchanged and
            // ignores clicks.
            if (Time.deltaTime != 0)
            {
                iconMode = IconMode.Repair;

                if (JoyfulInput.GetButtonDown("LeftClick"))
                    StartRepair(r, false);
            }
        }
        else
        {
            iconMode = IconMode.CantAfford;
        }
    }

    private int GetRepairCashValue(Repairable r)
    {
        // Objects never repaired cost their start-state cost, as shown in the window.
        if (r.NeverRepaired)
        {
            return (int)StandsStartStateManager.Me.GetCost(r);
        }

        // Example: condition 0.7, multipliers of 1 and CostPerPerpercentage 2 give 0.3 * 100 * 2 =
        // 60, truncated to an int.
        return (int)((1f - r.destructibleBase.PercentageCondition) * 100 * Singleton<RepairCompanyList>.Me.SelectedToHire.PriceMultipler *
                        Constants.Me.CostPerPerpercentage * SkillSystem.GetSkill<BetterRepairPrices>().GetMultipler());
    }

    public float GetRepairTime(RepairCompany selected, Repairable r)
    {
        // Missing HP divided by HP per tick gives ticks, and dividing by ticks per second (1 /
        // startSimTickTime) gives seconds; then it is divided by the company multiplier and
        // multiplied by the skill's. Example: 50 missing HP at 5 per tick with a 0.5 s tick is 10
        // ticks, or 5 seconds.
        return ((r.destructibleBase.MaxHP - r.destructibleBase.CurrentHP)) /
         Constants.Me.RepairBaseValuePerTick / (1f / Singleton<StandsManager>.Me.startSimTickTime) / selected.RepairTimeMultipler * SkillSystem.GetSkill<FasterRepairs>().GetMultipler();
    }

    public void TurnOn()
    {
        IsActive = true;

        // While the mode is on, clicks go to repair mode instead of the kitchen.
        Singleton<KitchenInput>.Me.DisableClick();
    }

    public void TurnOff()
    {
        IsActive = false;

        Singleton<KitchenInput>.Me.EnableClick();

        if (lastRepairable != null)
            lastRepairable.OnHover(false);
    }
}
