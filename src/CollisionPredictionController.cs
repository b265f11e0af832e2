/*
 * Trigger volume that predicts whether an object placed at a given point would overlap solid
 * geometry. CheckCollisions enables every MeshCollider on the object and moves it to the point.
 * Trigger callbacks then set or clear IsCollision. SetActive(false) disables the colliders, clears
 * the flag and snaps the object back to its parent's origin.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Needs mesh collider trigger and rigidbody IsKinematic to detect collisions
/// </summary>
[RequireComponent(typeof(MeshCollider))]
[RequireComponent(typeof(Rigidbody))]
public class CollisionPredictionController : MonoBehaviour
{
    public Vector3 AdditionalPosition = Vector3.zero;
    public Vector3 AdditionalRotation = Vector3.zero;

    public bool IsCollision { get; private set; }

    private List<MeshCollider> predictionColliders;

    private void Awake()
    {
        predictionColliders = GetComponents<MeshCollider>().ToList();
        // Starts disabled, so no trigger events fire until CheckCollisions is called.
        SetActive(false);
    }

    public void CheckCollisions(IMovable movable, Transform point)
    {
        SetActive(true);
        // The extra offset is rotated by the player's look rotation, while the extra rotation is
        // applied in the point's own frame.
        transform.position = point.position + Player.Me.LookRotation * AdditionalPosition;
        transform.rotation = point.rotation * Quaternion.Euler(AdditionalRotation);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (CanDetectCollsion(other))
        {
            IsCollision = true;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (CanDetectCollsion(other))
        {
            IsCollision = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (CanDetectCollsion(other))
        {
            IsCollision = false;
        }
    }

    public void SetActive(bool value)
    {
        if (value == false)
        {
            IsCollision = false;
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        // Skipped if SetActive runs before Awake has filled the list.
        if (predictionColliders != null && predictionColliders.Any())
        {
            predictionColliders.ForEach(collider => collider.enabled = value);
        }
    }

    bool CanDetectCollsion(Collider other)
    {
       // Only non-trigger colliders count, so other trigger volumes, including other prediction
       // volumes, never set IsCollision.
       return other.isTrigger == false;
    }

    /// <summary>
    /// For development purpose - add rigitbody kinematic to all predictions within project - NOT NEEDED IN BUILD VERSION
    /// </summary>
    [ContextMenu("Find all collision prediction in assets")]
    private void FindAllCollisionPredictionInAssets()
    {
        // Editor menu helper: gives every loaded prediction volume that lacks a Rigidbody a
        // kinematic one, which the trigger callbacks need.
        var collisions = Resources.FindObjectsOfTypeAll<CollisionPredictionController>();
        foreach (var collision in collisions)
        {
            if (collision.GetComponent<Rigidbody>() == null)
            {
                var rb = collision.gameObject.AddComponent<Rigidbody>();
                rb.isKinematic = true;
            }
        }
    }
}
