/*
 * Pushes objects touching this collider toward the main camera at 5 units per second, using the
 * camera direction captured when contact began.
 */
using UnityEngine;

public class CheckOverlaps : MonoBehaviour
{
    Collider _collider;
    Vector3 _direction;

    void Awake()
    {
        _collider = GetComponent<Collider>();
    }

    void OnCollisionEnter(Collision collision)
    {
        _direction = -Camera.main.transform.forward;
    }

    void OnCollisionStay(Collision collision)
    {
        collision.gameObject.transform.Translate(_direction * Time.deltaTime * 5f, Space.World);
    }
}
