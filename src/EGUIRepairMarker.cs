/*
 * World-space marker shown over a repairable object. Start sets the wrench bobbing in an endless
 * DOTween yoyo. While the repair runs, Update shows the remaining time as mm:ss, fills the
 * progress circle from the object's condition and turns the timer toward the player. SetRepairable
 * must supply the Repairable before the first Update. Two editor context-menu commands copy IDs
 * from the destructible base.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EGUIRepairMarker : MonoBehaviour
{
    [SerializeField] private Image progressCircle;
    public int ID;
    public float TimeToFullRepair = 240f; //seconds
    public RawImage CompanyLogo;
    public GameObject Wrench;
    public GameObject TimerObject;
    public Vector3 TargetRisingPivot;
    public Text Timer;

    public Repairable repairable;
    public DestructibleBase destructibleBase;
    private void Start()
    {
        // SetLoops(-1, Yoyo) makes the tween run forever, moving back and forth between the start
        // and start + TargetRisingPivot over 1 second each way.
        Wrench.transform.DOLocalMove(Wrench.transform.localPosition + TargetRisingPivot, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    private void Update()
    {
        // Nothing updates, including the facing, while no repair is running.
        if(!repairable.DuringRepair)
            return;
        UpdateTimer();
        RotateTowardsPlayer();
    }

    private void RotateTowardsPlayer()
    {
        var direction = Player.Me.transform.position - transform.position;
        // Atan2(z, x) measures the angle in the ground plane. Rotating around Vector3.down makes
        // that angle turn the timer toward the player horizontally.
        var angle = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg; // Konwertuj radiany na stopnie
        TimerObject.transform.rotation = Quaternion.AngleAxis(angle, Vector3.down);
    }

    private void UpdateTimer()
    {
        // The cast truncates before dividing. For 125.7 seconds this gives 2 minutes and 5
        // seconds, shown as "02:05".
        int minutes = (int)TimeToFullRepair / 60;
        int seconds = (int)TimeToFullRepair % 60;
        Timer.text = (minutes < 10 ? "0" + minutes.ToString() : minutes.ToString()) + ":" + (seconds < 10 ? "0" + seconds.ToString() : seconds.ToString());
        progressCircle.fillAmount = destructibleBase.PercentageCondition;
        // The new repair time is fetched after the text is written, so the label shows the value
        // from the previous frame.
        TimeToFullRepair = RepairMode.Me.GetRepairTime(repairable.SelectedCompany, repairable);
    }

    /// <summary>
    /// This caches the Repairable's destructibleBase as well, which UpdateTimer and SetIDFromBase
    /// read.
    /// </summary>
    public void SetRepairable(Repairable rep)
    {
        repairable = rep;
        destructibleBase = rep.destructibleBase;
    }
    
    [ContextMenu("Set ID")]
    public void SetIDFromBase()
    {
        if (destructibleBase != null)
        {
            ID = destructibleBase.ID;
        }
    }
    
    [ContextMenu("Set All IDs")]
    public void SetIdsAll()
    {
        // Resources.FindObjectsOfTypeAll also returns inactive objects and loaded assets, so
        // markers that are not active in the scene get their IDs too.
        var all = Resources.FindObjectsOfTypeAll<EGUIRepairMarker>();
        foreach (var obj in all)
        {
            obj.SetIDFromBase();
        }
    }
}
