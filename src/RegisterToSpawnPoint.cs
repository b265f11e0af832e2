/*
 * On Start, moves this object's movable to the assigned spawn point, registers it there once the
 * move completes, then removes this component.
 */
using UnityEngine;

public class RegisterToSpawnPoint : MonoBehaviour
{
    public SpawnPoint spawnPoint;

    void Start()
    {
        if (spawnPoint != null)
        {
            IMovable movable = GetComponent<IMovable>();
            LanleTix.Singleton<ActionsManager>.Me.Move(movable, spawnPoint, delegate {
                spawnPoint.RegisterMovable(movable);
            });
        }

        Destroy(this);
    }
}
