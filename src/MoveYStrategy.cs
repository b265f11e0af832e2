/*
 * Lowers a tool into a container and lets the player step it between evenly spaced depth levels.
 * ExecuteContext turns the tool to the container's rotation, computes level positions between the
 * container origin and its water center point, and steps down to level 0 straight away. Update
 * reads the keyboard vertical axis and joystick buttons only while no step tween is running. Each
 * step tweens the tool's transform over 0.25 seconds, and SetupToolRigidbody clears the moving
 * flag afterwards. Moving up from level 0 lifts the tool back to the start point and stops a
 * blender.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class MoveYStrategy : BaseContextStrategy
{
    /// <summary>
    /// World positions of the levels. Index 0 is the highest, nearest the water center, and the
    /// last index is the lowest.
    /// </summary>
    private Vector3[] levelsPositions;

    private MovableTool tool;
    private Rigidbody toolRigidBody;
    private Container container;
    /// <summary>
    /// The step target is the new level point minus this offset, so the tool shifts by exactly the
    /// difference between the old and new level points.
    /// </summary>
    private Vector3 positionDifferenceOnLevel;
    private Blender blender;
    private bool isToolMoving = false;
    private bool isLowered = false;
    public MoveYStrategy()
    {
    }
    public float Context_NumberOfLevels { get; set; }
    /// <summary>
    /// -1 means the tool is above the container at the start point. Values from 0 to
    /// Context_NumberOfLevels - 1 are the levels.
    /// </summary>
    public int CurrentLevel { get; set; }
    public override BaseContextStrategy ExecuteContext(ContextObjectData srcData, ContextObjectData destData, ContextStrategies strategy, Action callback = null)
    {
        base.ExecuteContext(srcData, destData, strategy, callback);

        Context_NumberOfLevels = GetPropertyValue(strategy, "Context_NumberOfLevels");

        CurrentLevel = -1;

        tool = SrcData.GetComponent<MovableTool>();
        container = DestData.GetComponent<Container>();
        blender = tool as Blender;
        toolRigidBody = tool.PhysicsController.MoveRigidbody;

        // This rotation tween runs alongside the first step down.
        toolRigidBody.DORotate(container.transform.localEulerAngles, 0.5f);

        if (tool == null)
        {
            throw new NullReferenceException("Tool is null, during executing MoveYStrategy");
        }

        if (toolRigidBody == null)
        {
            throw new NullReferenceException("Tool rigidbody is null, during executing MoveYStrategy");
        }

        if (container == null)
        {
            throw new NullReferenceException("Container is null, during executing MoveYStrategy");
        }

        CalculateLevels();
        MoveDown();

        Initialize();


        return this;
    }

    private void CalculateLevels()
    {
        int levelsCount = (int)Context_NumberOfLevels;
        Transform containerTransform = container.transform;

        Vector3 containerCenter = container.water.centerPoint.gameObject.transform.position;
        float levelHeight = Vector3.Distance(containerCenter, containerTransform.position) / levelsCount;

        levelsPositions = new Vector3[levelsCount];

        for (int i = levelsCount - 1; i >= 0; i--)
        {
            // Each level sits in the middle of its band. For example, 4 levels over a distance of
            // 2 give a band height of 0.5, so index 0 is 1.75 above the origin and index 3 is 0.25
            // above it.
            levelsPositions[i] = containerTransform.position + containerTransform.rotation * Vector3.up * (levelsCount - i - 0.5f) * levelHeight;
        }
    }

    protected override void Update()
    {
        // Keeps the tool kinematic on every frame while it is lowered, even on frames where the
        // context cannot execute.
        if (isLowered)
        {
            toolRigidBody.isKinematic = true;
        }

        if (!CanExecuteContext()) return;

        if (!isToolMoving)
        {
            float verticalAxis = JoyfulInput.GetAxis("Vertical", InputLibraryType.KEYBOARD);

            bool _altClick = JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK);
            bool _leftClick = JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK);

            // AltClick counts as up and LeftClick as down. Both are added to the keyboard axis, so
            // opposite inputs can cancel each other out.
            float joystickAxis = _altClick ? 1f : _leftClick ? -1f : 0f;

            MoveUpDown(verticalAxis + joystickAxis);


        }
        else
        {
            // While a step tween runs, every frame schedules a return to the default strategy five
            // frames later.
            WaitForContextController();
        }
    }

    private void MoveUpDown(float value)
    {
        if (isToolMoving) return;

        if (value > 0)
        {
            MoveUp();
        }
        else if (value < 0)
        {
            MoveDown();
        }
    }

    private void MoveUp()
    {
        if (CurrentLevel >= 0)
        {
            isToolMoving = true;

            if (CurrentLevel == 0)
            {
                ExitAllLevels();
            }
            else
            {
                // Level indices decrease going upward, so moving up decrements CurrentLevel.
                positionDifferenceOnLevel = levelsPositions[CurrentLevel] - toolRigidBody.transform.position;
                CurrentLevel--;

                toolRigidBody.transform.DOMove(levelsPositions[CurrentLevel] - positionDifferenceOnLevel, 0.25f).OnComplete(SetupToolRigidbody);

                WaitForContextController();
            }
        }
        else
        {
            WaitForContextController();
        }
    }

    private void MoveDown()
    {
        // Stops at the bottom level. For example, with 4 levels, CurrentLevel 3 no longer moves
        // down.
        if (CurrentLevel < Context_NumberOfLevels - 1)
        {
            isToolMoving = true;

            if (!isLowered)
            {
                toolRigidBody.freezeRotation = true;
                isLowered = true;
            }

            if (CurrentLevel == -1)
            {
                // On the first step the offset is measured from the start point, so the tool moves
                // by the distance between level 0 and the start point.
                positionDifferenceOnLevel = DestData.StartObjectPosition.position - toolRigidBody.transform.position;

                if (blender != null)
                {
                    blender.StartBlend();
                }
            }
            else
            {
                positionDifferenceOnLevel = levelsPositions[CurrentLevel] - toolRigidBody.transform.position;
            }

            CurrentLevel++;

            toolRigidBody.transform.DOMove(levelsPositions[CurrentLevel] - positionDifferenceOnLevel, 0.25f).OnComplete(SetupToolRigidbody);
        }
        else
        {
            WaitForContextController();
        }
    }

    /// <summary>
    /// Schedules ContextStrategyController.ReturnToDefaultStrategy to run after 5 frames.
    /// </summary>
    void WaitForContextController()
    {
        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForFrames(5, LanleTix.Singleton<ContextStrategyController>.Me.ReturnToDefaultStrategy);
    }

    private void ExitAllLevels()
    {
        isLowered = false;

        CurrentLevel = -1;

        toolRigidBody.transform.DOMove(DestData.StartObjectPosition.transform.position, 0.25f).OnComplete(SetupToolRigidbody);
        if (blender != null)
        {
            blender.StopBlend();
        }
    }

    private void SetupToolRigidbody()
    {
        isToolMoving = false;

        // A lowered tool is held at its height with rotation frozen. After exiting, it is made
        // kinematic with all constraints cleared.
        if (isLowered)
        {
            toolRigidBody.constraints = RigidbodyConstraints.FreezePositionY;
            toolRigidBody.freezeRotation = true;
        }
        else
        {
            toolRigidBody.constraints = RigidbodyConstraints.None;
            toolRigidBody.isKinematic = true;
        }
    }

    /// <summary>
    /// Destroying the strategy always lifts the tool back to the start point and stops a blender if
    /// there is one.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        ExitAllLevels();
    }
}
