/*
 * Tracks two groups of light switches that fail when their power box is hit. Set marks a group
 * destroyed in the static two-slot array, breaks its switches and shows its smoke. Condition
 * reports the share of intact groups, and setting it to exactly 1 asks DestructionRepair to
 * rebuild by BreakableID and clears both flags. Repair time and price double when both groups are
 * down. The save record carries the static array and writes it back on load.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerDestruction : MonoBehaviour
{

    /// <summary>
    /// Static and shared by every instance; slot 0 stands for GroupOne and slot 1 for GroupTwo.
    /// </summary>
    public static bool[] groupIsDestroyed = new bool[2];

    public GameObject[] Smoking;
    public LightSwitch[] GroupOne;
    public LightSwitch[] GroupTwo;
    public Transform IconPlace;
    private static PowerDestruction me;

    private bool broken;
    public const int Price = 20;
    public int IdentifcationNumber = 3000;

    private float repairTimePerBox = 2f;

    public bool Broken
    {
        get
        {
            return broken;
        }

        set
        {
            broken = value;
            // Clearing Broken switches every switch in both groups off; setting true only stores
            // the flag.
            if (broken == false)
            {
                foreach (var item in GroupOne)
                {
                    item.Sw_OnSwitchOff();
                }
                foreach (var item in GroupTwo)
                {
                    item.Sw_OnSwitchOff();
                }
            }
        }
    }

    public int BreakableID => IdentifcationNumber;
    public bool Breakable => true;

    public bool Empty => true;
    public float Condition
    {
        get
        {
            float condition = 0;
            foreach (var item in groupIsDestroyed)
            {
                // Each intact group adds half: both intact gives 1, one destroyed gives 0.5, both
                // destroyed gives 0.
                if (item == false)
                    condition += 1f/groupIsDestroyed.Length;
            }
            return condition;
        }
        set
        {
            // Setting exactly 1 triggers the repair and then sets every group's flag to false.
            if (value == 1)
            {
                DestructionRepair.Me.Repair(BreakableID);
                for (int i = 0; i < groupIsDestroyed.Length; i++)
                {
                    groupIsDestroyed[i] = false;
                }
            }
        }
    }

    public bool DuringRepairSelf
    {
        get; set;
    }

    public bool DuringRepair
    {
        // Mirrors DuringRepairSelf and has no setter.
        get { return DuringRepairSelf; }
    }

    public bool Disabled { get; set; }

    public Transform DefaultIconHinge { get { return IconPlace; } }
    public Transform RepairIconHinge { get { return IconPlace; } }
    public Transform RepairIconPosition { get; set; }

    public static PowerDestruction Me
    {
        get
        {
            if (me == null)
            {
                var fromScreen = UnityEngine.Object.FindObjectOfType<PowerDestruction>();

                if (fromScreen == null)
                {
                    Debug.LogError("Power Destruction doesn't exist");
                    return null;
                }
                else
                {
                    return fromScreen;
                }

            }
            else
            {
                return me;
            }
        }
    }


    public float GetTimeToRepair()
    {
        // Both groups down gives 4 s; any other state, including none down, gives the single 2 s.
        if (groupIsDestroyed[0] == true && groupIsDestroyed[1] == true)
            {
            return repairTimePerBox * 2;
        }
        {
            return repairTimePerBox;
        }
    }

    public float GetRepairPrice()
    {
        // Likewise 40 when both groups are down, otherwise 20.
        if (groupIsDestroyed[0] == true && groupIsDestroyed[1] == true)
        {
            return Price * 2;
        }
        {
            return Price;
        }
    }



    void Awake()
    {
        me = this;
    }

    public void Set(bool isDestruction, int idGroup)
    {
        // Only ids 0 and 1 have switch lists; the isDestruction argument does not change what
        // happens.
        switch (idGroup)
        {
            case 0:
                foreach (var item in GroupOne)
                {
                    item.Broke();
                }
                break;
            case 1:
                foreach (var item in GroupTwo)
                {
                    item.Broke();
                }
                break;
        }
        Smoking[idGroup].SetActive(true);
        groupIsDestroyed[idGroup] = true;
    }

    public void Destruct(int which)
    {
        Set(true, which);

        // The field is written directly, so the Broken setter's switch-off path does not run.
        broken = true;
    }

    public class PowerDestructionSave : ISaveable
    {
        public bool[] groupIsDestroyed = new bool[2];
        
        public void AfterLoad()
        {
            
                // The loaded array replaces the static one as a whole, so every instance sees the
                // saved flags.
                PowerDestruction.groupIsDestroyed = groupIsDestroyed;
                
            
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

    public ISaveable SaveYourself()
    {
        // The record holds a reference to the static array itself, since C# arrays are reference
        // types.
        return new PowerDestructionSave() { groupIsDestroyed = groupIsDestroyed};
    }
}
