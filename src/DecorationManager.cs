/*
 * Tracks which kitchen decoration levels are unlocked and bought, adding the inspector's
 * UnlockedOnStart and BoughtOnStart lists to the saved ones. Buying deducts RealPrice from
 * PlayerStats cash. The nested save class moves the two saved lists between save data and the
 * instance. Editor context-menu commands rebuild the decoration list, renumber every level's ID in
 * order, and clear direct materials. Me is set in Start, so it is null before that.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DecorationManager : MonoBehaviour
{
    /// <summary>
    /// BeforeSave and AfterLoad assign list references instead of copying, so save object and
    /// manager share the same lists after either call; binary data is not used.
    /// </summary>
    public class DecorationManagerSave : ISaveable
    {
        public List<int> UnlockedDecorations = new List<int>();
        public List<int> BoughtDecorations = new List<int>();

        public void AfterLoad()
        {
            DecorationManager.Me.UnlockedDecorations = this.UnlockedDecorations;
            DecorationManager.Me.BoughtDecorations = this.BoughtDecorations;
        }

        public void BeforeSave()
        {
            UnlockedDecorations = DecorationManager.Me.UnlockedDecorations;
            BoughtDecorations = DecorationManager.Me.BoughtDecorations;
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
     
    private List<int> UnlockedDecorations = new List<int>();
     
    private List<int> BoughtDecorations = new List<int>();
 
    private List<int> SelectedDecorations;
 
    public List<int> UnlockedOnStart;
    public List<int> BoughtOnStart;
 
    private void Start()
    {
        Me = this;
    }
 
    public static DecorationManager Me { get; private set; }
 
    /// <summary>
    /// Scans every level of every decoration; with duplicate IDs the last match wins, and null
    /// means no match.
    /// </summary>
    public KitchenSceneDecoration.DecorationLevel GetByID(int ID)
    {
        KitchenSceneDecoration.DecorationLevel result = null;
        foreach (KitchenSceneDecoration kitchenSceneDecoration in this.KitchenSceneDecorations)
        {
            foreach (KitchenSceneDecoration.DecorationLevel decorationLevel in kitchenSceneDecoration.levels)
            {
                if (decorationLevel.ID == ID)
                {
                    result = decorationLevel;
                }
            }
        }
        return result;
    }
    
    public bool IsDecorationUnlocked(int ID)
    {
        // Start-listed IDs count as unlocked without being stored in the saved list.
        return UnlockedOnStart.Contains(ID) || UnlockedDecorations.Contains(ID);
    }

    public bool IsDecorationBought(int ID)
    {
        return BoughtOnStart.Contains(ID) || BoughtDecorations.Contains(ID);
    }

    public List<int> GetUnlockedDecorations()
    {
        return UnlockedDecorations.Union(UnlockedOnStart).ToList();
    }

    public List<int> GetBoughtDecorations()
    {
        return BoughtDecorations.Union(BoughtOnStart).ToList();
    }

    public bool CanBuyDecoration(int ID)
    {
        KitchenSceneDecoration.DecorationLevel dl = GetByID(ID);
        if (dl == null)
        {
            return false;
        }
        return this.CanBuyDecoration(dl);
    }

    public bool CanBuyDecoration(KitchenSceneDecoration.DecorationLevel dl)
    {
        // A price equal to current cash is enough.
        return dl.RealPrice <= PlayerStats.Me.Cash;
    }

    public void BuyDecoration(KitchenSceneDecoration.DecorationLevel level)
    {
        // A repeat purchase is only logged, so the same ID is never charged twice; IDs from
        // BoughtOnStart are not checked here.
        if (!this.BoughtDecorations.Contains(level.ID))
        {
            this.BoughtDecorations.Add(level.ID);
            PlayerStats.Me.ChangeCash(-level.RealPrice, PlayerStats.CashType.PRODUCTS);
        }
        else
        {
            Debug.LogErrorFormat("You tried to buy decoration with ID: {0}. This one theoretically is already bought.", new object[] { level.ID });
        }
    }

    public int GetDecorationCost(KitchenSceneDecoration decoration, int level)
    {
        // level indexes the levels list directly, starting at 0.
        return decoration.levels[level].RealPrice;
    }

    public void UnlockDecoration(int ID)
    {
        if (!this.UnlockedDecorations.Contains(ID))
        {
            this.UnlockedDecorations.Add(ID);
        }
    }

    [ContextMenu("Set ID (WARNING USE RARLY, CAN DESTROY PREVIOUS SAVE)")]
    public void RenewIDToAllKitchenMaterials()
    {
        // IDs start at 1 and follow list order: two decorations with 3 and 2 levels get 1–3 and
        // 4–5. Reordering the list changes the IDs that saved lists refer to.
        int nextID = 0;
        foreach (KitchenSceneDecoration kitchenSceneDecoration in this.KitchenSceneDecorations)
        {
            foreach (KitchenSceneDecoration.DecorationLevel decorationLevel in kitchenSceneDecoration.levels)
            {
                nextID++;
                decorationLevel.ID = nextID;
            }
        }
    }

    [ContextMenu("Renew KitchenDecoration list")]
    public void RenewKitchenDecorationList()
    {
        // Replaces the list with every KitchenSceneDecoration component on that GameObject, in
        // component order.
        KitchenSceneDecoration[] kitchenDecorationList = this.KitchenSceneSetterGameObject.GetComponents<KitchenSceneDecoration>();
        this.KitchenSceneDecorations.Clear();
        foreach(var kitchenSceneDecoration in kitchenDecorationList)
        {
            this.KitchenSceneDecorations.Add(kitchenSceneDecoration);
        }
    }

    [ContextMenu("Clear all direct material")]
    public void ClearAllDirectMaterial()
    {
        foreach (KitchenSceneDecoration kitchenSceneDecoration in this.KitchenSceneDecorations)
        {
            foreach (KitchenSceneDecoration.DecorationLevel decorationLevel in kitchenSceneDecoration.levels)
            {
                decorationLevel.materialDirect = null;
                
            }
        }
    }

    public List<KitchenSceneDecoration> KitchenSceneDecorations;

    public GameObject KitchenSceneSetterGameObject;


    /// <summary>
    /// Returns an empty save object; BeforeSave fills its lists.
    /// </summary>
    public ISaveable SaveYourself()
    {
        return new DecorationManagerSave();
    }
}
