/*
 * A singleton that moves movable kitchen objects between spawn points: picking into the player's
 * hand, dropping, scripted moves, throwing, and the per-frame collision preview. Move checks the
 * request with CheckMove and starts MoveInternal. MoveInternal builds a three-node path (start,
 * raised middle, end) and tweens the rigidbody to the middle node. MoveMiddle then finishes the
 * move, either with one tween or with a coroutine that rebuilds the path at intervals for hand
 * targets, and then OnMoveEnd registers the object at its target. The currentMovable list feeds
 * SomethingIsMoving, and click input is disabled during a pick and re-enabled once that list
 * empties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using LanleTix;

/// <summary>
/// Parameterless callback type used for the success and failure notifications of moves, picks and
/// drops.
/// </summary>
public delegate void OnMoveEndCallback();

public class ActionsManager : Singleton<ActionsManager>
{
	/// <summary>
	/// Raised with the picked movable only after a pick move completes successfully.
	/// </summary>
	public static event Action<IMovable> OnPickUp;
	/// <summary>
	/// Raised by Drop as soon as the move is started, before it finishes and even if the move is
	/// rejected at once; a successful Throw raises it too.
	/// </summary>
	public static event Action OnDrop;

    /// <summary>
    /// Used when Move gets a speedMod of zero or less. It multiplies the start-to-end path length
    /// to give the tween duration, so a 2-unit path at 0.5 lasts 1 second.
    /// </summary>
    public float defaultSpeedMod;
    /// <summary>
    /// Seconds between path rebuilds in the MoveMiddle coroutine used for hand targets.
    /// </summary>
    public float PeriodTimeToUpdatePath;
    /// <summary>
    /// Movables whose move is in progress; MoveInternal adds them, and OnMoveEnd or a vetoed start
    /// removes them.
    /// </summary>
    private List<IMovable> currentMovable = new List<IMovable>();
    public Action OnThrowAction { get; set; }
    public bool SomethingIsMoving
    {
        get
        {
            // Entries that compare equal to null, as destroyed Unity objects do, are pruned first
            // so they no longer count as moving.
            currentMovable.RemoveAll(i =>  i.Equals(null) );
            return currentMovable.Count > 0;
        }
    }
	/// <summary>
	/// PivotInHand of the previously moved object, shared by every move; the next move subtracts it
	/// when computing its hand offset.
	/// </summary>
	private Vector3 lastPivotInHand = Vector3.zero;

	/// <summary>
	/// Handle of the single pending RestoreClickCorutine, so a restart can stop the earlier one.
	/// </summary>
	private Coroutine restorePickCorutine;

	public bool IsCurrentMovable(IMovable movable)
	{
		if (currentMovable.Contains(movable))
			return true;
		else
			return false;
	}

	/// <summary>
	/// Collapses the backup state and detaches the movable from its spawn point before destroying
	/// its GameObject, so the spawn point keeps no reference to it.
	/// </summary>
	public void Remove(IMovable movable)
	{
		MovableBackup.CollapseMovable(movable);

		if (movable.OwnerSpawnPoint != null)
			movable.OwnerSpawnPoint.UnregisterMovable(movable);

		Destroy(movable.gameObject);
	}

	/// <summary>
	/// moveEaseIn eases the first leg to the middle node; moveEaseOut eases the second leg to the
	/// end node.
	/// </summary>
	public Ease moveEaseIn;
	public Ease moveEaseOut;

	/// <summary>
	/// Rigidbodies on these layers within 0.5 units of a movable are woken just before it starts
	/// moving.
	/// </summary>
	public LayerMask wakeUpBeforeMoveLayer;
	public LayerMask groupPickUpLayer;
	public LayerMask ingredientAreaLayer;

	/// <summary>
	/// Played at the movable when a pick starts; an empty value plays nothing.
	/// </summary>
	public string pickUpSound;

	/// <summary>
	/// While true, the public Pick returns at once. It is set by picks with blockPick and cleared
	/// when the pick move ends, fails or is handed to collision prediction.
	/// </summary>
	public bool PickIsLocked;
	/// <summary>
	/// Blocks Pick, Drop and Throw while true.
	/// </summary>
	public bool StandardActionsAreLocked;
	/// <summary>
	/// Non-null from the start of a multi-pick until RestoreClickCorutine or a failed pick clears
	/// it; Drop and Throw are refused meanwhile.
	/// </summary>
	Coroutine multiPickCoroutine;

	/// <summary>
	/// Only the list is used; every movable in it is picked through MultiPick.
	/// </summary>
	public void Pick(List<IMovable> movables, bool useSecondHand = false, OnMoveEndCallback onPickEnd = null)
	{
		multiPickCoroutine = StartCoroutine(MultiPick(movables));
	}

	public void ClearCurrentMovables()
	{
		currentMovable.Clear();
	}

	/// <summary>
	/// Picks each distinct movable 0.1 seconds apart. blockPick is false, so one pick does not lock
	/// out the next, but a lock set elsewhere still stops them.
	/// </summary>
	IEnumerator MultiPick(List<IMovable> movables)
	{
		foreach (IMovable m in movables.Distinct())
		{
			Pick(m, null, null, false);
			yield return new WaitForSeconds(.1f);
		}
	}

	/// <summary>
	/// Restarts the waiter so that only one of them re-enables clicks.
	/// </summary>
	void RestoreClickAfterPick()
	{
		if (restorePickCorutine != null)
		{
			StopCoroutine(restorePickCorutine);
			restorePickCorutine = null;
		}
		restorePickCorutine = StartCoroutine(RestoreClickCorutine());
	}

	/// <summary>
	/// Polls once per frame until no move is in progress. It then enables clicks and clears the
	/// multi-pick handle, which lets Drop and Throw run again.
	/// </summary>
	IEnumerator RestoreClickCorutine()
	{
		while (SomethingIsMoving)
		{
			yield return null;
		}
		KitchenInput.Me.EnableClick();
		multiPickCoroutine = null;
	}

	/// <summary>
	/// Picks up exist movable and put it to the right hand or customWhere spawn point.
	/// </summary>
	public void Pick(IMovable movable, OnMoveEndCallback onPickEnd = null, SpawnPoint customWhere = null, bool blockPick = true, bool predictCollision = false)
	{
		// PickIsLocked is set after the null check, so a null movable leaves picks unlocked.
		if (PickIsLocked || StandardActionsAreLocked)
			return;

		if (movable == null)
			return;

		if (blockPick)
			PickIsLocked = true;
		SpawnPoint where = null;
		// The default target is the active container's last main spawn point. Otherwise it is a
		// held Fork or SpatulaController's own main spawn point when that tool has any spawn
		// points, and in all other cases the player's hand.
		if (customWhere == null)
		{
			if (Player.Me.ActiveContainer != null)
				where = Player.Me.ActiveContainer.LastMainSpawnPoint;
			else
			{
				if (Player.Me.ActiveMovable != null)
				{
					if (Player.Me.ActiveMovable is Fork || Player.Me.ActiveMovable is SpatulaController)
					{
						if ((Player.Me.ActiveMovable as MovableTool).spawnPoints.Count > 0)
						{
							where = (Player.Me.ActiveMovable as MovableTool).MainSpawnPoint;
						}
						else
						{
							where = Player.Me.MainSpawnPoint;
						}
					}
					else
					{
						where = Player.Me.MainSpawnPoint;
					}
				}
				else
				{
					where = Player.Me.MainSpawnPoint;
				}
			}

			where = movable.OnPick(where);

			// A hot product can't go into the hand without the HeatProofGloves perk; the pick is
			// cancelled and input and lock are restored. A custom destination skips this check.
			if (where is PlayerHandSpawnPoint && movable is ProductPart 
				&& ((ProductPart)movable).TemperatureRange == TemperatureRange.Hot && !SkillSystem.GetPerk<HeatProofGloves>().IsUnlock)
			{
				KitchenInput.Me.RestoreClick();
				PickIsLocked = false;
				return;
			}
		}
		else
		{
			where = customWhere;
			where = movable.OnPick(where);
		}

		// With prediction, the pick only goes ahead if the callback reports no collision. If
		// PredictCollision never calls back, nothing is picked. The lock is released straight away
		// in either case.
		if (where is PlayerHandSpawnPoint && predictCollision)
		{
			PredictCollision(movable, where, (value) =>
			{
				if (!value)
					Pick(movable, where, onPickEnd);
			});
			PickIsLocked = false;
		}
		else
			Pick(movable, where, onPickEnd);
	}

	/// <summary>
	/// Disables clicks and detaches the physics before moving into the hand. Both outcomes release
	/// the pick lock and schedule click restoration for when all moves have ended.
	/// </summary>
	void Pick(IMovable movable, SpawnPoint where, OnMoveEndCallback onPickEnd = null)
	{
		KitchenInput.Me.DisableClick();
		movable.PhysicsController.Detach();
        if (!string.IsNullOrEmpty(pickUpSound))
        {
            MasterAudio.PlaySound3DAtTransform(pickUpSound, movable.gameObject.transform);
        }
        Move(movable, where, () =>
		{
			// The spawn points on a held WorkStand are made unclickable; Drop restores them.
			if (movable is WorkStand)
			{
				List<SpawnPoint> workStandSPs = ((WorkStand)movable).GetSpawnPoints();
				foreach(SpawnPoint sp in workStandSPs)
				{
					if (sp != null)
						sp.ClickAllowed = false;
				}
			}
			RestoreClickAfterPick();
			PickIsLocked = false;
			if (onPickEnd != null)
				onPickEnd();
			if (OnPickUp != null)
				OnPickUp(movable);

			Hintorial.Me.Raise(HintorialType.FirstPick, new HintorialArgs("hintorial_firstPick", "hintorial_firstPick_desc"));
			if (movable is MovableTool)
				Hintorial.Me.Raise(HintorialType.FirstPickTool, new HintorialArgs("hintorial_pickTool", "hintorial_pickTool_desc"));

		}, () =>
			{
				// A failed pick cancels any multi-pick still in progress.
				if (multiPickCoroutine != null)
				{
					StopCoroutine(multiPickCoroutine);
					multiPickCoroutine = null;
				}
				RestoreClickAfterPick();
				PickIsLocked = false;
			});
	}

	/// <summary>
	/// Drops whatever sits in the player's main spawn point. The movable's OnDrop may replace the
	/// requested destination.
	/// </summary>
	public void Drop(SpawnPoint where, OnMoveEndCallback onDropEnd = null)
	{
		if (multiPickCoroutine != null || StandardActionsAreLocked)
			return;
		KitchenInput.Me.DisableClick();
		IMovable toDrop = Player.Me.MainSpawnPoint.spawn;
		where = toDrop.OnDrop(where);

        // Dropping the mop grabber hand deactivates the mop and makes its stick follow the
        // grabber.
        MopGrabberHand grabberHand = toDrop as MopGrabberHand;
        if(grabberHand != null)
        {
            Mop.IsActive = false;
            grabberHand.mopStick.FollowingGrabber = true;
        }

        // On success the held WorkStand's spawn points regain their previous click setting. Both
        // outcomes restore clicks and call onDropEnd.
        Move(toDrop, where, () =>
		{
			if (toDrop is WorkStand)
			{
				List<SpawnPoint> workStandSPs = ((WorkStand)toDrop).GetSpawnPoints();
				foreach (SpawnPoint sp in workStandSPs)
				{
					if (sp != null)
						sp.RestoreClickAllowed();
				}
			}

			KitchenInput.Me.RestoreClick();

			if (onDropEnd != null)
				onDropEnd();
		}, () =>
			{
				KitchenInput.Me.RestoreClick();

				if (onDropEnd != null)
					onDropEnd();
			});
		if (OnDrop != null)
			OnDrop();
	}

	/// <summary>
	/// Waits on IsMoving, so if Move rejects the request because the object is already moving, this
	/// waits for that earlier move instead.
	/// </summary>
	public IEnumerator MoveAndWaitForEnd(IMovable what, SpawnPoint where, OnMoveEndCallback moveSuccessful, OnMoveEndCallback moveUnsuccessful, float speedMod = -1)
	{
		Move(what, where, moveSuccessful, moveUnsuccessful, speedMod);
		yield return StartCoroutine(WaitForMoveEnd(what));
	}

	/// <summary>
	/// A rejected move reports failure synchronously through moveUnsuccessful; an accepted one runs
	/// as a coroutine.
	/// </summary>
	public void Move(IMovable what, SpawnPoint where, OnMoveEndCallback moveSuccessful = null, OnMoveEndCallback moveUnsuccessful = null, float speedMod = -1)
	{
		if (CheckMove(what, where))
			StartCoroutine(MoveInternal(what, where, moveSuccessful, moveUnsuccessful, speedMod > 0 ? speedMod : defaultSpeedMod));
		else if (moveUnsuccessful != null)
			moveUnsuccessful();
	}

	public bool CheckMove(IMovable what, SpawnPoint where)
	{
		MoveCode dummy;
		return CheckMove(what, where, out dummy);
	}

    /// <summary>
    /// Cubic ease-in-out over the duration: time is halved, accelerating then decelerating. With
    /// start 0, end 10 and duration 1, t=0.25 gives 0.625 and t=0.5 gives 5.
    /// </summary>
    public float EaseInOutCubic(float t, float startValue, float endValue, float duration)
    {
        float change = endValue - startValue;
        t /= duration / 2;
        if (t < 1)
            return change / 2 * t * t * t + startValue;
        t -= 2;
        return change / 2 * (t * t * t + 2) + startValue;
    }

	/// <summary>
	/// A movable already in motion fails with IsMovingAlready before the destination is checked;
	/// SpawnPoint.CheckDestination sets the code on its own failure.
	/// </summary>
	public bool CheckMove(IMovable what, SpawnPoint where, out MoveCode lastMoveCode)
	{
		if (what.IsMoving)
		{
			lastMoveCode = MoveCode.IsMovingAlready;
			return false;
		}

		if (!SpawnPoint.CheckDestination(what, where, out lastMoveCode))
			return false;

		lastMoveCode = MoveCode.Ok;

		return true;
	}

	/// <summary>
	/// Collision prediction controller most recently used by Update or PredictCollision. It is
	/// deactivated and cleared when nothing relevant is hovered or held.
	/// </summary>
	public CollisionPredictionController CPController { get; private set; }

	/// <summary>
	/// Each frame refreshes the collision preview. A held movable is previewed against a hovered
	/// table spawn point. A hovered movable with nothing held is previewed going into the hand.
	/// Otherwise the controller is switched off.
	/// </summary>
	private void Update()
	{
        IMovable active = Player.Me.ActiveMovable;
        Clickable hovered = KitchenInput.Me.CurrentHovered;

		if (active != null)
		{
            MovablePhysics pc = active.PhysicsController;
            CollisionPredictionController cpController = pc.CPController;
            TableSpawnPoint tableSP = hovered as TableSpawnPoint;
			CPController = cpController;
			if (tableSP != null)
				GetPredictionPath(active, tableSP);
			// Runs even when no table is hovered this frame, using the last prediction path built.
			if (_predictionPath != null && cpController != null)
			{
				cpController.CheckCollisions(active, _predictionPath.transform.GetChild(2));
			}
		}
		else if (hovered != null)
		{
			if (hovered is IMovable)
			{
                // The previous controller is turned off only when the hover target changed;
                // _lastHovered is updated afterwards.
                if (CPController != null && hovered != _lastHovered)
                {
                    CPController.SetActive(false);
                    CPController = null;
                }
				IMovable movable = hovered as IMovable;
				MovablePhysics pc = movable.PhysicsController;
				CollisionPredictionController cpController = pc.CPController;
				CPController = cpController;
				GetPredictionPath(movable, Player.Me.MainSpawnPoint);
				if (_predictionPath != null && cpController != null)
				{
					cpController.CheckCollisions(movable, _predictionPath.transform.GetChild(2));
				}
			}
			else
			{
				if (CPController != null)
				{
					CPController.SetActive(false);
					CPController = null;
				}
			}
		}

		if (CPController != null && active == null && hovered == null)
		{
			CPController.SetActive(false);
			CPController = null;
		}
		if (hovered != null && hovered != _lastHovered)
		{
			_lastHovered = hovered;
		}

		

	}

	GameObject _predictionPath;
	/// <summary>
	/// Last non-null hover target; a null hover does not overwrite it.
	/// </summary>
	Clickable _lastHovered;

	/// <summary>
	/// Mirrors the geometry of MoveInternal but passes _predictionPath back into CreateMovePath, so
	/// one preview object is reused instead of creating GameObjects every frame.
	/// </summary>
	void GetPredictionPath(IMovable what, SpawnPoint where)
	{
		Vector3 offset = what.MoveOffset(where);
		bool trashCorntainerCase = false;
		if (what is ProductPart && what.Owner is Container && where is TrashSpawnPoint)
		{
			trashCorntainerCase = true;
		}
		// A move counts as a pick when the target is the hand or a container held in the hand.
		bool pick = where is PlayerHandSpawnPoint;
		if (!pick && where.Owner != null && where.Owner is Container)
		{
			Container owner = (Container)where.Owner;
			if (owner.OwnerSpawnPoint != null)
			{
				pick = owner.OwnerSpawnPoint is PlayerHandSpawnPoint;
			}
		}
		// The hand target adds no spawn point offset.
		Vector3 spawnPointOffset = where is PlayerHandSpawnPoint ? Vector3.zero : where.MoveOffset(what);
		// When picking, the start node already takes the final rotation; otherwise it faces the
		// player's look direction.
		Quaternion startRot = pick ? what.GetMoveEndRotation(where) : Player.Me.LookRotation;
		Quaternion endRot = Quaternion.identity;



		if (pick)
		{
			if (what is SliceContainer) endRot = what.GetMoveEndRotation(where);
			else endRot = Player.Me.LookRotation;
		}
		else
		{
			endRot = what.GetMoveEndRotation(where);
		}

		// The pivot offset applies only when picking.
		Vector3 endOffset = offset + spawnPointOffset + (pick ? what.PivotOffset : Vector3.zero);

		_predictionPath = CreateMovePath(
			what.gameObject.transform, what.PhysicsController.MoveRigidbody.position, startRot, trashCorntainerCase?DropToTrashOffset(what as ProductPart):Vector3.zero,
			where.WhereTo, where.WhereTo.position, endRot, endOffset, false, _predictionPath);
	}

	/// <summary>
	/// Reports through the callback whether the target pose collides. A null callback does nothing
	/// and a null movable reports false. For a table or hand target the callback runs only when a
	/// controller and a preview path with at least three nodes exist. Other targets report false.
	/// </summary>
	public void PredictCollision(IMovable what, SpawnPoint where, Action<bool> callback)
	{
        if (callback == null)
            return;

		if (what == null)
		{
			callback(false);
			return;
		}

		if (where is TableSpawnPoint || where is PlayerHandSpawnPoint)
		{
            MovablePhysics pc = what.PhysicsController;
            CollisionPredictionController cpController = pc.CPController;
			CPController = cpController;
			if (what != null && cpController != null && _predictionPath != null && _predictionPath.transform.childCount > 2)
			{
				cpController.CheckCollisions(what, _predictionPath.transform.GetChild(2).transform);
				callback(cpController.IsCollision);
			}
		}
		else
		{
			if (CPController != null)
			{
				CPController.SetActive(false);
				CPController = null;
			}
			callback(false);
		}
	}

	/// <summary>
	/// While any move is in progress, checks every frame whether the target is null. If so, it
	/// empties the whole list and clears the movable's IsMoving. The loop ends once the list is
	/// empty.
	/// </summary>
	IEnumerator CheckCurrentMovables(IMovable what, SpawnPoint where)
	{
		while (currentMovable.Any())
		{
			if (where == null)
			{
				currentMovable.Clear();
				if (what != null)
					what.IsMoving = false;
			}
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Only one watcher runs; each new MoveInternal replaces it.
	/// </summary>
	Coroutine _checkCurrentMovables;

	/// <summary>
	/// Registers the move and computes the same path geometry as the preview. It then detaches the
	/// movable from its old spawn point, fires the start hooks and lets the target veto. After that
	/// it tweens rotation over the whole duration and position to the middle node over half of it,
	/// then hands over to MoveMiddle.
	/// </summary>
	private IEnumerator MoveInternal(IMovable what, SpawnPoint where, OnMoveEndCallback moveSuccessful, OnMoveEndCallback moveUnSuccessful, float speedMod)
	{
		currentMovable.Add(what);
		if (_checkCurrentMovables != null)
		{
			StopCoroutine(_checkCurrentMovables);
		}
		_checkCurrentMovables = StartCoroutine(CheckCurrentMovables(what, where));

		Vector3 movableOffset = what.MoveOffset(where);
		bool trashCorntainerCase = false;
		if (what is ProductPart && what.Owner is Container && where is TrashSpawnPoint)
		{
			trashCorntainerCase = true;
		}
		bool pick = where is PlayerHandSpawnPoint;
		if (!pick && where.Owner != null && where.Owner is Container)
		{
			Container owner = (Container)where.Owner;
			if (owner.OwnerSpawnPoint != null)
			{
				pick = owner.OwnerSpawnPoint is PlayerHandSpawnPoint;
			}
		}
		
		Vector3 spawnPointOffset = where is PlayerHandSpawnPoint ? Vector3.zero : where.MoveOffset(what);
		Quaternion startRot = pick ? what.GetMoveEndRotation(where) : Player.Me.LookRotation;
		Quaternion endRot = Quaternion.identity;

		if (pick)
		{
			if (what is SliceContainer) endRot = what.GetMoveEndRotation(where);
			else endRot = Player.Me.LookRotation;
		}
		else
		{
			endRot = what.GetMoveEndRotation(where);
		}



		Vector3 endOffset = movableOffset + spawnPointOffset + (pick ? what.PivotOffset : Vector3.zero);
	


		GameObject path =  CreateMovePath(
			what.gameObject.transform, what.PhysicsController.MoveRigidbody.position, startRot, trashCorntainerCase? DropToTrashOffset(what as ProductPart) : Vector3.zero,
			where.WhereTo, where.WhereTo.position, endRot, endOffset);
		
		// Unregistering happens before the start hooks run.
		UnpinMovingObjectFromCurrentSpawnPoint(what);
		// Sets IsMoving, collapses the backup and fires the movable and physics OnMoveStart hooks.
		MovingObjectStartEventsTrigger(what, where);
		// This runs synchronously within the same frame. A veto here calls moveUnsuccessful and
		// resets IsMoving, but yield break only leaves the nested iterator. The check below ends
		// the move in that case.
		yield return TargetSpawnPointUnsuccessfulEventTrigger(what, where, moveUnSuccessful);
		// A vetoed move is dropped from tracking and its path destroyed.
		if (!what.IsMoving)
		{
			currentMovable.Remove(what);
			Destroy(path);
			yield break;
		}
		// Moves the object to the InMove layer through MovableBackup, which also receives the
		// listed other layers; MoveMiddle reverts it on completion.
		SetMovingObjectLayer(what);
		// A lidded object has its lid set to true for the move; it is set to false again when the
		// move ends.
		SetMovingObjectLiquidValueCase(what);
		SetTargetPlayerHandSpawnPointCase(what, where, pick);
		WakeUpAllMovingObjectColliders(what);	

		Rigidbody moveRigidbody = what.PhysicsController.MoveRigidbody;

		// Both are passed as null into MoveMiddleData.
		FixedJoint fJoint = null;
		GameObject fJointGO = null;

		// Duration is start-to-end distance times speedMod. At distance 1.5 and speedMod 0.4 it is
		// 0.6 seconds, with 0.3 for the first leg.
		float duration = Vector3.Distance(path.transform.GetChild(0).position, path.transform.GetChild(2).position) * speedMod;
		moveRigidbody.DORotate(path.transform.GetChild(2).rotation.eulerAngles, duration).SetEase(Ease.InOutQuart);

		moveRigidbody.DOMove(path.transform.GetChild(1).position, duration / 2, false).SetEase(moveEaseIn).OnComplete(() =>
		{
			what.OnMoveMiddle();

			// The hand pivot offset is the spawn point offset minus the previous move's
			// PivotInHand plus this one's. It is stored as the data's SpawnPointOffset and later
			// passed to OnMoveEnd.
			Vector3 pivotInHandOffset1 = spawnPointOffset - lastPivotInHand + what.PivotInHand;
			MoveMiddleData data = new MoveMiddleData(moveRigidbody, where, what, startRot, endRot, movableOffset, pivotInHandOffset1, pick, duration, fJoint, fJointGO, moveSuccessful, path);

			lastPivotInHand = what.PivotInHand;

			bool hasJointCorrectionComponent = what.PhysicsController.GetComponent<JointCorrections>() != null;

			// Hand targets without JointCorrections use the replanning coroutine; everything else
			// gets a single second-leg tween.
			if (where is PlayerHandSpawnPoint && !hasJointCorrectionComponent)
				StartCoroutine(MoveMiddle(data));
			else
				MoveMiddle(data, null);
		});
	}

	private void UnpinMovingObjectFromCurrentSpawnPoint(IMovable movingObject)
	{
		if (movingObject.OwnerSpawnPoint != null)
			movingObject.OwnerSpawnPoint.UnregisterMovable(movingObject);
	}

	/// <summary>
	/// Sets IsMoving before the veto hooks, which clear it again on a veto.
	/// </summary>
	private void MovingObjectStartEventsTrigger(IMovable movingObject, SpawnPoint targetSpawnPoint)
	{
		movingObject.IsMoving = true;
		MovableBackup.CollapseMovable(movingObject);
		movingObject.OnMoveStart(targetSpawnPoint);
		movingObject.PhysicsController.OnMoveStart();
	}

	/// <summary>
	/// A container target asks OnMoveToContainerStart, and any other target asks
	/// OnMoveToSpawnPointStart. A true answer cancels the move, clears IsMoving and calls
	/// moveUnsuccessful.
	/// </summary>
	private IEnumerator TargetSpawnPointUnsuccessfulEventTrigger(IMovable movingObject, SpawnPoint targetSpawnPoint, OnMoveEndCallback moveUnsuccessful)
	{
		if (targetSpawnPoint.Owner is Container)
		{
			if (movingObject.OnMoveToContainerStart((Container)targetSpawnPoint.Owner))
			{
				movingObject.IsMoving = false;

				if (moveUnsuccessful != null)
					moveUnsuccessful();
				yield break;
			}
		}
		else
		{
			if (movingObject.OnMoveToSpawnPointStart(targetSpawnPoint))
			{
				movingObject.IsMoving = false;
				if (moveUnsuccessful != null)
					moveUnsuccessful();
				yield break;
			}
		}
	}

	private void SetMovingObjectLayer(IMovable movingObject)
	{
		MovableBackup.SetLayer(movingObject
			, LayerMask.NameToLayer("InMove")
			, LayerMask.NameToLayer("Stains")
			, LayerMask.NameToLayer("SurfaceHidden")
			, LayerMask.NameToLayer("Water")
			, LayerMask.NameToLayer("WaterSurface")
			, LayerMask.NameToLayer("IngredientAreaTrigger")
			);
	}

	/// <summary>
	/// Null-tolerant; only movables with MovableLidPhysics are affected.
	/// </summary>
	private void SetMovingObjectLiquidValueCase(IMovable probableMovable)
	{
		if (probableMovable != null && probableMovable.PhysicsController is MovableLidPhysics)
			((MovableLidPhysics)probableMovable.PhysicsController).SetLid(true, 0f);
	}

	/// <summary>
	/// Same pivot and pause step as SetTargetPlayerHandSpawnPointCase, but keyed on the moving
	/// object itself being a hand spawn point.
	/// </summary>
	private void SetMovingObjectPlayerHandSpawnPointCase(IMovable movingObject, bool pick)
	{
		if (movingObject is PlayerHandSpawnPoint)
		{
			if (pick)
			{
				((PlayerHandSpawnPoint)movingObject).pivotPosition = movingObject.RotateOffset + movingObject.PivotOffset;
			}
			if (((PlayerHandSpawnPoint)movingObject).ac != null)
			{
				((PlayerHandSpawnPoint)movingObject).ac.Pause();
			}
		}
	}

	/// <summary>
	/// For a hand target, stores the pivot when picking and pauses its ac until the move completes.
	/// </summary>
	private void SetTargetPlayerHandSpawnPointCase(IMovable movingObject, SpawnPoint targetSpawnPoint, bool pick)
	{
		PlayerHandSpawnPoint handSpawnPoint = targetSpawnPoint as PlayerHandSpawnPoint;
		if (handSpawnPoint != null)
		{
			if (pick)
				handSpawnPoint.pivotPosition = movingObject.RotateOffset + movingObject.PivotOffset;
			if (handSpawnPoint.ac != null)
				handSpawnPoint.ac.Pause();
		}
	}

	private void WakeUpAllMovingObjectColliders(IMovable movingObject)
	{
        Collider[] findPoints = Physics.OverlapSphere(movingObject.PhysicsController.MoveRigidbody.position, 0.5f, wakeUpBeforeMoveLayer);
        foreach (Collider c in findPoints)
        {
            if (c.attachedRigidbody != null)
            {
                c.attachedRigidbody.WakeUp();
            }
        }
    }

	/// <summary>
	/// Start offset for a product leaving a container into the trash. It adds the container's
	/// offset, the product's renderer height and 0.4 up, so offset (0,0.1,0) with height 0.2 gives
	/// (0,0.7,0).
	/// </summary>
	private Vector3 DropToTrashOffset(ProductPart pp)
	{
		Vector3 trashcarnboxOffset = new Vector3(0f,0.4f,0f);
		return (pp.Owner as Container).GetOffset + new Vector3(0f,pp.myRenderer.bounds.size.y,0f) + trashcarnboxOffset;
	}

	/// <summary>
	/// Second leg toward a hand target. Every PeriodTimeToUpdatePath seconds it kills the current
	/// tween, rebuilds the path from the current position and starts a shorter tween. This repeats
	/// until the object is within 0.25 units of the spawn point or a tween completes.
	/// </summary>
	IEnumerator MoveMiddle(MoveMiddleData data)
	{
		Tweener currentTweener = null;
		IMovable what = data.What;
		SpawnPoint where = data.Where;

		bool isEnd = false;

		// The first-leg path is destroyed at once; the loop builds its own.
		Destroy(data.FixedJoint);
		Destroy(data.FixedJointGameObject);
		Destroy(data.Path);

		while (!isEnd)
		{
			// A completed tween only adds a one-frame wait; leaving the loop depends on isEnd.
			if (ShouldEndMoveMiddle(currentTweener))
			{
				yield return 0;

			}

			yield return new WaitForSeconds(PeriodTimeToUpdatePath);
			currentTweener.Kill();
			// Each rebuild shortens the next tween by 0.025 seconds. With Duration 0.6 the tweens
			// last 0.275, then 0.25, and so on.
			data.MoveAcceleration += 0.025f;
			GenerateMovePathFromData(data);
			
			

			if (!isEnd)
			{
				// Once close enough, the tween started next is the last one.
				if (ShouldClampMove(what, where))
				{
					isEnd = true;
				}
				
				currentTweener = MoveMiddle(data, () => isEnd = true);
			}
		}
	}

	bool ShouldClampMove(IMovable what, SpawnPoint where)
	{
		return Vector3.Distance(what.gameObject.transform.position, where.gameObject.transform.position) <= 0.25f;
	}

	/// <summary>
	/// True only for a non-null tween that has completed.
	/// </summary>
	bool ShouldEndMoveMiddle(Tweener currentTweener)
	{
		return currentTweener != null
					&& currentTweener.IsComplete();
	}

	/// <summary>
	/// Rebuilds the path from the rigidbody's current position to the target's own transform rather
	/// than WhereTo, with no start offset.
	/// </summary>
	void GenerateMovePathFromData(MoveMiddleData data)
	{
		var startTransform = data.What.gameObject.transform;
		var startPosition = data.What.PhysicsController.MoveRigidbody.position;
		var startRot = data.StartRotation;
		var startOffset = Vector3.zero;
		var endTransform = data.Where.transform;
		var endPosition = data.Where.transform.position;
		var endRot = data.EndRotation;
		var endOffset = data.MovableOffset + data.SpawnPointOffset + (data.IsPick ? data.What.PivotOffset : Vector3.zero);

		data.Path = CreateMovePath(startTransform, startPosition, startRot, startOffset, endTransform, endPosition, endRot, endOffset);
	}

	/// <summary>
	/// Tweens to the end node in Duration/2 minus MoveAcceleration. The destination is read once,
	/// so later changes to the path do not steer this tween. Killing it destroys the path objects;
	/// completing it finishes the move.
	/// </summary>
	Tweener MoveMiddle(MoveMiddleData data, Action callback = null)
	{
		Vector3 dest = data.Path.transform.GetChild(2).position;
		IMovable what = data.What;
		SpawnPoint where = data.Where;
		
		return data.Rigidbody.DOMove(dest, data.Duration / 2 - data.MoveAcceleration).SetEase(moveEaseOut)
			.OnKill(() =>
			{
				Destroy(data.FixedJoint);
				Destroy(data.FixedJointGameObject);
				Destroy(data.Path);
			}).OnComplete(() =>
			{
				// Sets the lid back to false over 0.1 seconds and resumes the hand's ac that was
				// paused at the start.
				if (what != null && what.gameObject != null && what.PhysicsController is MovableLidPhysics)
				{
					MovableLidPhysics m = what.PhysicsController as MovableLidPhysics;
					m.SetLid(false, 0.1f);
				}
				if (where is PlayerHandSpawnPoint)
				{
					PlayerHandSpawnPoint movablePhSP = where as PlayerHandSpawnPoint;
					if (movablePhSP != null && movablePhSP.ac != null)
					{
						movablePhSP.ac.Resume();
					}
				}
				Destroy(data.FixedJoint);
				Destroy(data.FixedJointGameObject);
	
				// Layer revert is skipped if the object has been destroyed.
				if (what.gameObject)
				{
					MovableBackup.RevertLayer(what);
				}
				
				// The move is finalised before the path is destroyed and before the caller's
				// callback, which lets the coroutine stop.
				OnMoveEnd(what, where, data.SpawnPointOffset, data.Callback);
				Destroy(data.Path);
	
				if (callback != null)
					callback();
			});
	}



	/// <summary>
	/// State carried from the first leg into the second; Path is replaced on each rebuild and
	/// MoveAcceleration grows by 0.025 each time.
	/// </summary>
	private class MoveMiddleData
	{
		public Rigidbody Rigidbody;
		public SpawnPoint Where;
		public IMovable What;
		public GameObject Path;
		public Quaternion StartRotation;
		public Quaternion EndRotation;
		public Vector3 MovableOffset;
		public Vector3 SpawnPointOffset;
		public bool IsPick;
		public float Duration;
		public float MoveAcceleration;
		public FixedJoint FixedJoint;
		public GameObject FixedJointGameObject;
		public OnMoveEndCallback Callback;

		public MoveMiddleData(Rigidbody rigidbody, SpawnPoint where, IMovable what,
			Quaternion startRotation, Quaternion endRotation,
			Vector3 movableOffset, Vector3 spawnPointOffset,
			bool isPick,
			float duration,
			FixedJoint fixedJoint, GameObject fixedJointGameObject,
			OnMoveEndCallback callback,
			GameObject path = null)
		{
			Rigidbody = rigidbody;
			Where = where;
			What = what;
			Path = path;
			StartRotation = startRotation;
			EndRotation = endRotation;
			MovableOffset = movableOffset;
			SpawnPointOffset = spawnPointOffset;
			IsPick = isPick;
			Duration = duration;
			FixedJoint = fixedJoint;
			FixedJointGameObject = fixedJointGameObject;
			Callback = callback;
			MoveAcceleration = 0f;
		}
	}

	/// <summary>
	/// For a living object, sets its owner spawn point, fires the end hooks, resets the mass
	/// properties of the target owner's rigidbody and registers the object. IsMoving is cleared
	/// last, which releases WaitForMoveEnd. Tracking removal, the callback and the hover refresh
	/// happen even if the object was destroyed.
	/// </summary>
	void OnMoveEnd(IMovable what, SpawnPoint where, Vector3 familyOffset, OnMoveEndCallback callback)
	{
		if (what.gameObject)
		{
			what.OwnerSpawnPoint = where;

			Vector3 offset = familyOffset + what.MoveOffset(where);

			what.OnMoveEnd(where, offset);
			what.PhysicsController.OnMoveEnd();
			if (where.Owner != null)
			{
				MovablePhysics mp = where.Owner.GetComponent<MovablePhysics>();
				if (mp != null && mp.MoveRigidbody != null)
				{
					// Resetting lets Unity recompute the centre of mass and inertia tensor
					// automatically.
					mp.MoveRigidbody.ResetCenterOfMass();
					mp.MoveRigidbody.ResetInertiaTensor();
				}
			}

			if (where.Owner is Container)
			{
				what.OnMoveToContainerEnd((Container)where.Owner);
			}
			else
			{
				what.OnMoveToSpawnPointEnd(where);
			}

			where.RegisterMovable(what, false, true);

			what.IsMoving = false;
		}

		currentMovable.Remove(what);

		if (callback != null)
			callback();
        KitchenInput.Me.RefreshHover();
	}

	/// <summary>
	/// Sets the pose at fraction t between start and end, where 0 is the start and 1 the end; Lerp
	/// clamps t to that range.
	/// </summary>
	private void LerpRigidbody(Rigidbody rigidbody, Vector3 startPosition, Quaternion startRotation,
		Vector3 endPosition, Quaternion endRotation, float t)
	{
		rigidbody.MovePosition(Vector3.Lerp(startPosition, endPosition, t));
		rigidbody.MoveRotation(Quaternion.Lerp(startRotation, endRotation, t));
	}

	private void LerpTransform(Transform transform, Vector3 startPosition, Quaternion startRotation,
		Vector3 endPosition, Quaternion endRotation, float t)
	{
		transform.position = Vector3.Lerp(startPosition, endPosition, t);
		transform.rotation = Quaternion.Lerp(startRotation, endRotation, t);
	}

	/// <summary>
	/// Polls IsMoving once per frame, then runs the optional callback.
	/// </summary>
	public IEnumerator WaitForMoveEnd(IMovable movable, Action callback = null)
	{
		while (movable.IsMoving)
		{
			yield return null;
		}
		if (callback != null)
			callback();
	}

	/// <summary>
	/// A null component does nothing; otherwise the tagging hint is raised before the owner is
	/// assigned.
	/// </summary>
	public void Assign(IDishOwner dishOwner, DishComponent component)
	{
		if (component != null)
		{
			Hintorial.Me.Raise(HintorialType.Tagging, new HintorialArgs("hintorial_tagging", "hintorial_tagging_desc"));
			component.AssignOwner(dishOwner);
		}
	}

	/// <summary>
	/// Throws only throwable movables, and not during a multi-pick or while actions are locked. It
	/// detaches the movable from the hand and its spawn point, reverts its layer and hands it to
	/// physics.
	/// </summary>
	public void Throw(IMovable movable, bool addForce = false)
	{
		if (movable.CanThrow && multiPickCoroutine == null && !StandardActionsAreLocked)
		{
			if (KitchenInput.IsInPlayerHand(movable))
			{
				Player.Me.MainSpawnPoint.UnregisterMovable();
			}

			if (movable.OwnerSpawnPoint != null)
				movable.OwnerSpawnPoint.UnregisterMovable();

			if (OnThrowAction != null)
				OnThrowAction();

			movable.IsThrow = true;
			movable.OnThrow();
			MovableBackup.RevertLayer(movable);
			movable.PhysicsController.ThrowRigidbody.isKinematic = false;
			if (addForce)
			{
				// With addForce, the impulse is camera forward times the total mass of all child
				// rigidbodies times throwForceMod times ThrowForce. Masses 0.5 and 1.5 with both
				// factors at 1 give an impulse of 2; a random torque of up to 10 is added.
				float mass = 0f;
				List<Rigidbody> ligidbodies = MovableBackup.GetComponentsInChildern<Rigidbody>(movable.gameObject);
				foreach (Rigidbody l in ligidbodies)
				{
					mass += l.mass;
				}
                movable.PhysicsController.ThrowRigidbody.AddForce(Camera.main.transform.forward * mass * movable.PhysicsController.throwForceMod * KitchenInput.Me.ThrowForce, (ForceMode.Impulse));
                movable.PhysicsController.ThrowRigidbody.AddTorque(UnityEngine.Random.insideUnitSphere * 10);
			}
			else
			{
				// Without force the body is only woken, so it falls from where it is.
				movable.PhysicsController.ThrowRigidbody.WakeUp();
			}

            KitchenInput.Me.RefreshHover();

			MasterAudio.PlaySound3DAtTransform("Pick_Up_Throw_Item", movable.gameObject.transform);

			if (OnDrop != null)
				OnDrop();
		}
	}

	/// <summary>
	/// Builds or reuses a path object whose children 0, 1 and 2 are the start, middle and end
	/// nodes; callers read them with GetChild in that order. A reused object must already have
	/// three children. Offsets are applied in the start and end transforms' rotations.
	/// </summary>
	private GameObject CreateMovePath(Transform start, Vector3 startPos, Quaternion startRot, Vector3 startOffset,
		Transform end, Vector3 endPos, Quaternion endRot, Vector3 endOffset, bool flatMove = false, GameObject predictionGameObject = null)
	{
		GameObject parent = null;
		GameObject nodeStart = null;
		GameObject nodeEnd = null;
		Transform middleNode = null;
		if (predictionGameObject == null)
		{
			parent = new GameObject();
			nodeStart = new GameObject();
			nodeEnd = new GameObject();
		}
		else
		{
			parent = predictionGameObject;
			nodeStart = parent.transform.GetChild(0).gameObject;
			nodeEnd = parent.transform.GetChild(2).gameObject;
		}

		Transform startTransform = nodeStart.transform;
		startTransform.position = startPos + start.rotation * startOffset;
		startTransform.rotation = startRot;

		Transform endTransform = nodeEnd.transform;
		endTransform.position = endPos + end.rotation * endOffset;
		endTransform.rotation = endRot;

		float scale = !flatMove ? Vector3.Distance(startTransform.position, endTransform.position) : 0;


		if (predictionGameObject == null)
		{
			middleNode = CreatePathNode(startTransform, Vector3.zero);

		}
		else
		{
			middleNode = parent.transform.GetChild(1);

		}

		// The middle node rises 0.02 times the distance above the higher end (none when flatMove)
		// and is shifted sideways by 0.1 times the distance. Start (0,1,0) to (2,1,0) with
		// identity rotations gives (1.2,1.04,0).
		middleNode.position = (startTransform.position + endTransform.position) / 2;
		middleNode.position = new Vector3(middleNode.position.x,
			Mathf.Max(startTransform.position.y, endTransform.position.y) + 0.02f * scale, middleNode.position.z);
		middleNode.rotation = Quaternion.Lerp(startRot, endRot, 0.5f);
		middleNode.position += middleNode.rotation *
							   new Vector3(0.1f * Vector3.Distance(startTransform.position, endTransform.position), 0f,
								   0f);

		startTransform.parent = parent.transform;
		startTransform.gameObject.name = "0";

		middleNode.parent = parent.transform;
		middleNode.gameObject.name = "1";

		endTransform.parent = parent.transform;
		endTransform.gameObject.name = "2";

		return parent;
	}

	/// <summary>
	/// Places a new node on the origin's pose through temporary parenting, then unparents it;
	/// CreateMovePath overwrites its position and rotation anyway.
	/// </summary>
	private static Transform CreatePathNode(Transform origin, Vector3 localOffset)
	{
		GameObject go = new GameObject();
		go.transform.parent = origin;
		go.transform.localPosition = localOffset;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		go.transform.parent = null;
		return go.transform;
	}
}
