/*
 * While the spatula is the player's active tool and not moving, it switches between two collider
 * setups based on Shift. With Shift released, a copy of _collidersToClone is instantiated, the
 * movables captured by TTrigger are reparented onto it, and the original is moved to the
 * "InContainer" layer. Holding Shift reverts that: it calls the layer-revert methods on the
 * MovableBackup, detaches the movables and destroys the copy. Every Update keeps the copy on the
 * spatula's pose. Pick, drop, throw and move events from MovableTool route into the same two
 * routines, some deferred by coroutines that wait for IsMoving to change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LanleTix;
using UnityEngine;

public class SpatulaController : MovableTool, IHandable {
    /// <summary>
    /// Must be assigned in the inspector. Awake only logs an error when it is null, and
    /// UpdateColliders, OnMoveEnd, OnThrow and both collider routines use it without a check.
    /// </summary>
    public ToolTrigger TTrigger;

    [SerializeField]
    private GameObject _collidersToClone;

    /// <summary>
    /// Non-null only while the cloned collider set exists. UpdateColliders and
    /// OnPickUpdateColliders use it to tell which setup is active.
    /// </summary>
    private GameObject _clonedColliders;

    /// <summary>
    /// Cached in Start from _collidersToClone. The set and default routines use it unchecked once
    /// _collidersToClone is non-null.
    /// </summary>
    private MovableBackup _mbCollidersToClone;

    /// <summary>
    /// Edge-detection flag for Shift. True means the next frame without Shift builds the clone.
    /// False means the next frame with Shift restores the defaults. Each press or release therefore
    /// acts once instead of every frame.
    /// </summary>
    private bool _canChangeColliders = true;

    public override void Awake() {
        base.Awake();
        if (TTrigger == null) {
            Debug.LogErrorFormat("Tool trigger is null - {0}", gameObject.name);
        }
    }

    void Start() {
        GetMovableBackup();
    }

    public override void Update() {
        base.Update();
        UpdateColliders();
    }

    public override void OnMoveStart(SpawnPoint to) {
        base.OnMoveStart(to);
        // Runs only once the base class reports IsMoving. The captured movables are then parented
        // under the original colliders object and made kinematic, so they travel with it.
        StartCoroutine(WaitForStartMove(() => {
            SetMovablesKinematic(_collidersToClone.transform, true);
        }));
    }

    public override void OnMoveEnd(SpawnPoint to, Vector3 offset) {
        base.OnMoveEnd(to, offset);
        // A null parent unparents every captured movable and restores its physics before the
        // trigger's capture is cleared.
        SetMovablesKinematic(null, false);
        TTrigger.RemoveCapturedItem();
    }

    public override void OnThrow() {
        base.OnThrow();
        TTrigger.RemoveCapturedItem();
        OnThrowUpdateColliders();
    }

    public override SpawnPoint OnPick(SpawnPoint where) {
        OnPickUpdateColliders();
        return base.OnPick(where);
    }

    public override SpawnPoint OnDrop(SpawnPoint where) {
        OnDropUpdateColliders();
        return base.OnDrop(where);
    }

    public void UpdateColliders() {
        // Shift handling applies only while this spatula is the active tool and the player is not
        // moving.
        if (Player.Me.ActiveTool == this && !Player.Me.IsMoving) {
            TTrigger.gameObject.SetActive(true);
            if (LanleTix.Singleton<KitchenInput>.Me.Shift && !_canChangeColliders) {
                _canChangeColliders = true;
                if (_clonedColliders != null) {
                    SetDefaultColliders();
                }
            } else if (!LanleTix.Singleton<KitchenInput>.Me.Shift && _canChangeColliders) {
                _canChangeColliders = false;
                if (_clonedColliders == null) {
                    SetClonedColliders();
                }
            }
        } else if (Player.Me.ActiveTool == null && !LanleTix.Singleton<ContextStrategyController>.Me.IsCurrentContextMode) {
            // With no active tool and outside the current context mode, the trigger is enabled
            // only while the spatula itself is moving.
            TTrigger.gameObject.SetActive(IsMoving);
        }

        // The clone is not parented to the spatula, so its world position and rotation are copied
        // every frame.
        if (_clonedColliders != null) {
            _clonedColliders.transform.position = transform.position;
            _clonedColliders.transform.rotation = transform.rotation;
        }
    }

    public void OnPickUpdateColliders() {
        // After the pick move finishes, the trigger is switched off and then back on at the end of
        // that frame. Any existing clone is torn down before a new one is built, so the old one is
        // not left behind.
        StartCoroutine(WaitForEndMove(() => {
            TTrigger.gameObject.SetActive(false);
            LanleTix.Singleton<CoroutineManager>.Me.StartWaitForEndOfFrame(() => {
                TTrigger.gameObject.SetActive(true);
                if (_clonedColliders != null) {
                    SetDefaultColliders();
                }

                SetClonedColliders();
            });
        }));
    }

    public void OnDropUpdateColliders() {
        StartCoroutine(WaitForEndMove(SetDefaultColliders));
    }

    public void OnThrowUpdateColliders() {
        SetDefaultColliders();
    }

    public void OnDestroyUpdateColliders() {
        if (_clonedColliders != null) {
            GameObject.Destroy(_clonedColliders);
        }
    }

    void OnDestroy() {
        OnDestroyUpdateColliders();
    }

    /// <summary>
    /// Reverses SetClonedColliders. Layers are reverted first, then each captured movable is
    /// detached and unparented, and finally the clone is destroyed.
    /// </summary>
    public void SetDefaultColliders() {
        if (_collidersToClone == null) {
            return;
        }

        _mbCollidersToClone.RevertBackupLayer();
        _mbCollidersToClone.RevertLayer();

        foreach (var movable in TTrigger.Movables) {
            var mb = movable.PhysicsController.MovableBackup;
            var mGameObject = movable.gameObject;
            mb.Detach();
            mGameObject.SetParentWithBones(null);
        }

        GameObject.Destroy(_clonedColliders);
    }

    public void SetClonedColliders() {
        if (_collidersToClone == null) {
            return;
        }

        // The clone starts at the original's world pose. Its scale is the original's local scale
        // multiplied per axis by the spatula's, so (1,1,1) with a spatula scale of (2,1,2) gives
        // (2,1,2).
        _clonedColliders = GameObject.Instantiate(_collidersToClone, _collidersToClone.transform.position,
            _collidersToClone.transform.rotation);
        TTrigger.Parent = _clonedColliders.transform;
        _clonedColliders.transform.localScale = Vector3.Scale(_collidersToClone.transform.localScale, transform.localScale);
        // Each movable is detached from its previous attachment before being parented and attached
        // to the clone.
        foreach (var movable in TTrigger.Movables) {
            var mb = movable.PhysicsController.MovableBackup;
            mb.Detach();
            movable.gameObject.SetParentWithBones(_clonedColliders.transform);
            mb.Attach(_clonedColliders.transform);
        }

        // The original's backup is initialised only after the movables have moved to the clone,
        // and then both its backup layer and its current layer are set to "InContainer".
        _mbCollidersToClone.Init(true);
        _mbCollidersToClone.ChangeBackupLayer(LayerMask.NameToLayer("InContainer"), true);
        _mbCollidersToClone.SetLayer(LayerMask.NameToLayer("InContainer"), new int[0], true);
    }

    public IEnumerator WaitForEndMove(Action callback) {
        // The first yield lets the current frame finish, so IsMoving is first tested after this
        // frame's updates.
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => !IsMoving);
        callback();
    }

    public IEnumerator WaitForStartMove(Action callback) {
        yield return new WaitForEndOfFrame();
        yield return new WaitUntil(() => IsMoving);
        callback();
    }

    public void SetMovablesKinematic(Transform parent, bool value) {
        if (TTrigger == null) {
            return;
        }

        // Passing null as the parent unparents each movable. The kinematic value goes to the
        // rigidbody and also to a JointCorrections component when one is present.
        foreach (var movable in TTrigger.Movables) {
            movable.gameObject.SetParentWithBones(parent);
            movable.PhysicsController.MoveRigidbody.IsKinematicExtended(value);
            JointCorrections jc = movable.gameObject.GetComponent<JointCorrections>();
            if (jc != null) {
                jc.SetKinematic(value);
            }
        }
    }

    public bool IsToolWithProducts() {
        return TTrigger != null && TTrigger.Products.Any();
    }

    private void GetMovableBackup() {
        if (_collidersToClone != null && _mbCollidersToClone == null) {
            _mbCollidersToClone = _collidersToClone.GetComponent<MovableBackup>();
        }
    }
}
