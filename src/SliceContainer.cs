/*
 * Two-sided cutting board container. Whichever side faces up is made active along with its context
 * data, and that side picks the main spawn point. Registering a knife moves the camera to view the
 * main spawn point, and after a 0.7 s lock the knife starts slicing. Left clicks either run
 * context strategies against the enabled side's ContextObjectData or, outside that mode, pick up
 * the board or drop the held item onto it.
 */
using UnityEngine;
using LanleTix;
using System.Collections.Generic;
using System.Linq;

public class SliceContainer : Container
{
    [Header("SliceContainer")]
    public Transform top;

    public Transform bottom;

    public Transform[] camPoints;

    public KnifeBetter activeTool;

    public ContextObjectData TopContext;

    public ContextObjectData BottomContext;

    public override void Start()
    {
        base.Start();
        // Recomputes the fluid mass whenever the fluid quantity changes.
        OnFluidQuantityChange += CalculateFluidMass;
    }

    public override SpawnPoint MainSpawnPoint
    {
        get
        {
            // Index 0 while the top is active, otherwise 1.
            return spawnPoints[(top.gameObject.activeSelf) ? 0 : 1];
        }
    }

    #region Interact
    public override void RegisterTool(Tool tool)
    {
        base.RegisterTool(tool);

        if (tool is KnifeBetter)
        {
            // Starts from the camera point for this side, indexed by the spawn point's id. It then
            // moves horizontally to a point 0.5 units from the spawn point toward the player,
            // keeping the height, and aims at the spawn point.
            CameraPoint.transform.position = camPoints[MainSpawnPoint.id].transform.position;
            CameraPoint.transform.rotation = camPoints[MainSpawnPoint.id].transform.rotation;

            Vector3 newPoint = FindPoint(MainSpawnPoint.transform.position, 0.5f);
            CameraPoint.transform.position = new Vector3(newPoint.x, CameraPoint.transform.position.y, newPoint.z);
            CameraPoint.transform.LookAt(MainSpawnPoint.transform);

            Lock(() => ReInit((KnifeBetter)tool), 0.7f);
        }
    }

    /// <summary>
    /// a is the yaw of the player-to-c direction plus 90. Rotating right by a gives the reverse of
    /// that direction, so the result lies r units from c toward the player. Example: player at c -
    /// (0,0,2) gives yaw 0 and a = 90; the rotated right is (0,0,-1), so the result is c +
    /// (0,0,-0.5).
    /// </summary>
    public Vector3 FindPoint(Vector3 c, float r)
    {
        Vector3 dif = c - Player.Me.transform.position;
        float a = Quaternion.FromToRotation(Vector3.forward, dif).eulerAngles.y + 90;
        
        return c + Quaternion.AngleAxis(a, Vector3.up) * Vector3.right * r;
    }

    public void ReInit(IMovable toRegister = null)
    {
        // Called through Lock from RegisterTool with the knife. It makes the player's movement
        // Rigidbody kinematic before slicing starts.
        PhysicsController.MoveRigidbody.isKinematic = true;

        activeTool = (KnifeBetter)toRegister;
        activeTool.StartSlice();
    }
    #endregion


    public override void Update()
    {
        base.Update();

        // Compares world heights every frame, so flipping the board swaps the active side and its
        // context data.
        if (top.transform.position.y > bottom.transform.position.y)
        {
            ChangeSide(true);
        }
        else
        {
            ChangeSide(false);
        }
    }

    void ChangeSide(bool onTop)
    {
        top.gameObject.SetActive(onTop);
        bottom.gameObject.SetActive(!onTop);
        TopContext.enabled = onTop;
        BottomContext.enabled = !onTop;
    }

    public override void OnLeftClick()
    {        
        // Clicks go through the controller when context-control mode is on or a knife is held. The
        // destination is the enabled side's ContextObjectData. With empty hands this needs the
        // PickUpContainers ability; otherwise the held movable's ContextObjectData is the source.
        if (ContextStrategyController.Me.IsContextControllMode
            || (!ContextStrategyController.Me.IsContextControllMode && Player.Me.ActiveTool is KnifeBetter))
        {
            List<ContextObjectData> cods = GetComponents<ContextObjectData>().ToList();

            if (Player.Me.ActiveMovable == null)
            {
                if (Player.Me.HasAbilityForSchool(PlayerActionAbility.PickUpContainers))
                {
                    ContextStrategyController.Me.Execute(null, cods.Find(x => x.enabled));
                }
            }
            else
            {
                ContextObjectData ctx = Player.Me.ActiveMovable.gameObject.GetComponent<ContextObjectData>();

                ContextStrategyController.Me.Execute(ctx, cods.Find(x => x.enabled));
            }

        }
        else //drag container to pass
        {
            // Otherwise the board itself is picked up, or the held item is dropped on
            // LastMainSpawnPoint if that point accepts it.
            if(Player.Me.ActiveMovable == null)
            {
                ActionsManager.Me.Pick(this, null, null, true, true);
            }
            else
            {
                if(LastMainSpawnPoint != null && SpawnPoint.CheckDestination(Player.Me.ActiveMovable, LastMainSpawnPoint))
                {
                    ActionsManager.Me.Drop(LastMainSpawnPoint);
                }
            }
        }
    }

    public override void ChangeActiveLate(bool active)
    {
        base.ChangeActiveLate(active);

        // On deactivation outside context-control use, the knife returns to the player. The pick
        // callback re-enables its mesh collider and disables its slicer.
        if(!active)                     //pickup knife to player, if player is not context controll
            if(!ContextStrategyController.Me.IsUseContextControll)
                ActionsManager.Me.Pick(activeTool, () => 
                {
                    this.activeTool.meshColl.enabled = true;
                    this.activeTool.slicer.enabled = false;
                }, null, true, false);
    }
}
