/*
 * Lets a tool pick up a product part it touches. Awake finds the MovableTool on this object or a
 * parent, and removes this component if there is none. While CanCollisionEnter is true and nothing
 * is held, a trigger or collision with a part makes that part the held one. The part must have a
 * move rigidbody that carries a Joint; other hits leave nothing held.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ToolProductHandler : MonoBehaviour
{
	private MovableTool _tool;
	[field: SerializeField]
	public ProductPart CurrentProductPart { get; private set; }
	public bool CanCollisionEnter { get; set; }

	void Awake()
    {
        _tool = GetComponent<MovableTool>();

        if (_tool == null)
            _tool = GetComponentInParent<MovableTool>();

        if (_tool != null)
		{
            // Pickup stays off until another script sets CanCollisionEnter.
            CanCollisionEnter = false;
        }
        else
        {
            Destroy(this);
        }
    }

    void CheckCollision(GameObject colGameObject)
	{
        if (CurrentProductPart != null || !CanCollisionEnter)
            return;

        CurrentProductPart = MovableBackup.TryGetComponent<ProductPart>(colGameObject);
        var rigidbody = default(Rigidbody);
        var joint = default(Joint);

        if (CurrentProductPart != null)
        {
            rigidbody = CurrentProductPart.PhysicsController.MoveRigidbody;
            joint = MovableBackup.TryGetComponent<Joint>(rigidbody.gameObject);
        }

        if (rigidbody == null)
        {
            Clear();
            return;
        }

        if (joint == null)
        {
            Clear();
            return;
        }

        // The part's rigidbody and all rigidbodies in NullParentWhenInHand become kinematic, and
        // those objects move under the tool's main spawn point.
        rigidbody.isKinematic = true;
        CurrentProductPart.NullParentWhenInHand.ForEach(value => value.transform.SetParent(_tool.MainSpawnPoint.transform));
        SetKinematicInAllProductBones(true);
    }

    void OnTriggerEnter(Collider other)
    {
        CheckCollision(other.gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        CheckCollision(collision.gameObject);
    }
	IEnumerator SetKinematicAfterTime()
	{
		yield return new WaitForSeconds(0.25f);
		SetKinematicInAllProductBones(true);
		CanCollisionEnter = false;
	}

	public List<Rigidbody> SetKinematicInAllProductBones(bool kinematicValue)
	{
        // Returns null when nothing is held, otherwise the rigidbodies that were changed.
        if (CurrentProductPart == null)
            return null;

		var rigidbodies = CurrentProductPart.NullParentWhenInHand.Where(value => value.GetComponent<Rigidbody>() != null)
			.Select(value => value.GetComponent<Rigidbody>()).ToList();
		rigidbodies.ForEach(value => value.isKinematic = kinematicValue);
		return rigidbodies;
	}

	public void Clear()
	{
        // Only forgets the part; kinematic flags and parents stay as they were set.
        CurrentProductPart = null;
    }
}
