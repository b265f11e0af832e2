using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything the player can pick up, carry, put on a spawn point and throw: product parts,
/// containers, movable tools, dummies and bottles. ActionsManager moves it between spawn points
/// and calls the hooks below in this order: OnPick or OnDrop, OnMoveStart, OnMoveToContainerStart
/// or OnMoveToSpawnPointStart (true refuses the move), OnMoveMiddle, OnMoveEnd and
/// OnMoveToContainerEnd or OnMoveToSpawnPointEnd.
/// </summary>
public interface IMovable : IClickable
{
    GameObject gameObject { get; }

    /// <summary>
    /// Physics side of the movable (rigidbodies, heat, contains triggers, joint values).
    /// </summary>
    MovablePhysics PhysicsController { get; }

    bool PhysicsEnabled { get; }

    MovableAnimationController AnimationController { get; }

    /// <summary>
    /// Id of the asset (bundle entry) the movable was made from.
    /// </summary>
    int AssetId { get; }

    /// <summary>
    /// Id kept across saves to find the movable again.
    /// </summary>
    int GlobalId { get; set; }

    /// <summary>
    /// Id that UniqueID spawn points compare with their lists.
    /// </summary>
    int UniqueId { get; }

    bool LoadStart { set; }

    Stand Owner { get; set; }

    SpawnPoint OwnerSpawnPoint { get; set; }

    SpawnPoint PreviousSpawnPoint { get; set; }

    /// <summary>
    /// The movable (container) this one lies in, if any.
    /// </summary>
    IMovable AttachedMovable { get; set; }

    List<MovableDestination> PossibleDestinations { get; }

    MovableDestination MainDestination { get; }

    bool IsMoving { get; set; }

    bool IsThrow { get; set; }

    bool CanThrow { get; }

    bool CanDump { get; }

    bool BlockHandRotation { get; }

    bool BlockPuttingDown { get; }

    Bounds Bounds { get; }

    Vector3 PivotOffset { get; }

    Vector3 PivotInHand { get; }

    Vector3 RotateOffset { get; }

    /// <summary>
    /// Transforms that leave their parents while the movable is in the hand.
    /// </summary>
    List<Transform> NullParentWhenInHand { get; }

    Vector3 MoveOffset(SpawnPoint forThis);

    Quaternion GetMoveEndRotation(SpawnPoint spawnPoint);

    SpawnPoint OnPick(SpawnPoint where);

    SpawnPoint OnDrop(SpawnPoint where);

    void OnMoveStart(SpawnPoint to);

    void OnMoveMiddle();

    void OnMoveEnd(SpawnPoint to, Vector3 offset);

    bool OnMoveToContainerStart(Container container);

    bool OnMoveToSpawnPointStart(SpawnPoint spawnPoint);

    void OnMoveToContainerEnd(Container container);

    void OnMoveToSpawnPointEnd(SpawnPoint end);

    void RegisterToSpawnPoint(SpawnPoint spawnPoint);

    void UnRegisterFromSpawnPoint();

    void OnThrow();

    /// <summary>
    /// First collision after a throw.
    /// </summary>
    void OnThrowCollision(Collision collision);

    MovableSave SaveYourself();
}
