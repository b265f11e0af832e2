/*
 * A spawn point created at runtime to hold one movable in place. CreateHolderSpawnPoint builds a
 * GameObject at the movable's rigidbody pose. It can reparent and register the movable, limits the
 * holder to that movable's destination and unique ID, and can graft on a box collider. The holder
 * removes itself in two ways. Update schedules its destruction once the spawn reports another
 * owning spawn point. UnregisterMovable destroys it at once when it is emptied, unless its main
 * destination is UniqueID.
 */
using System.Collections.Generic;
using UnityEngine;

public class HolderSpawnPoint : SpawnPoint
{


	/// <summary>
	/// Skips base.Awake and only moves the holder onto the Clickable layer.
	/// </summary>
	public override void Awake ()
	{
		gameObject.layer = LayerMask.NameToLayer("Clickable");
	}

	public override void Start ()
	{
	}

	public override void Update()
	{
		base.Update();
		if(spawn != null && spawn.OwnerSpawnPoint != this)
		{
			// Gives the holder five seconds before destruction once its spawned movable names a
			// different spawn point as owner.
			Destroy(gameObject,5f);
		}
	}

	public override IMovable UnregisterMovable(IMovable toUnregister, bool stayInHand = false)
	{
		// The caller's stayInHand is ignored and false is always passed to the base.
		IMovable movable = base.UnregisterMovable(toUnregister, false);
		
		if (spawn == null && MainDestination != MovableDestination.UniqueID)
		{
			Destroy(gameObject);
		}
		
		return movable;
	}

	public static HolderSpawnPoint CreateHolderSpawnPoint(IMovable movable, bool register, Collider takeThisCollider = null, Renderer makeColliderToThis = null, bool changeKinematic = false, bool changeKiematicValue = false)
	{
		GameObject spot = new GameObject();
		spot.name = "Holder_" + movable.gameObject.name;
		spot.transform.parent = movable.gameObject.transform.parent;
		spot.transform.position = movable.PhysicsController.MoveRigidbody.position;
		spot.transform.rotation = movable.PhysicsController.MoveRigidbody.rotation;
		spot.transform.localScale = Vector3.one;

		// Registering parents the movable under the holder while keeping its world pose; otherwise
		// the holder is detached to the scene root.
		if (register)
		{
			movable.gameObject.transform.SetParent(spot.transform, true);
		}
		else
		{
			spot.transform.parent = null;
		}

		HolderSpawnPoint holder = spot.AddComponent<HolderSpawnPoint>();
		holder.changeMovableKinematicOnRegister = changeKinematic;
		holder.changeMovableKinematicValue = changeKiematicValue;

		if (register)
	    {
			holder.RegisterMovable(movable, false, false);
		}
		
		holder.movableDestinations = new List<MovableDestination>() { movable.MainDestination };
		holder.uniqueId = new List<int>() {movable.UniqueId};
		
		if(makeColliderToThis != null)
		{
			// A temporary BoxCollider added to the renderer's object supplies a size and center
			// fitted to it. These are copied to a collider on a new child, the child moves under
			// the holder, and the temporary collider is destroyed immediately.
			var collider = makeColliderToThis.gameObject.AddComponent<BoxCollider>();
			GameObject colliderObject = new GameObject();
			colliderObject.transform.SetParent(makeColliderToThis.transform, false);
			var holderCollider = colliderObject.AddComponent<BoxCollider>();
			holderCollider.size = collider.size;
			holderCollider.center = collider.center;
			colliderObject.transform.SetParent(holder.transform);
			DestroyImmediate(collider);
			colliderObject.layer = LayerMask.NameToLayer("Clickable");
			colliderObject.name = "HolderCollider_" + movable.gameObject.name;
		}

		if (takeThisCollider != null)
		{
			takeThisCollider.transform.SetParent(holder.transform);
		}

		return holder;
	}
}
