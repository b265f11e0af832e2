using UnityEngine;

/// <summary>
/// Destrutible object works like Fragile objek if hit by IMovable object or between other fragile objects
/// </summary>
public class Destructible : MonoBehaviour {

    public GameObject GameObject
    {
        get { return gameObject; }
    }

	public virtual void Start () {
	}
	
    /// <summary>
    /// The base impact removes only this component, and the GameObject stays.
    /// </summary>
    public virtual void Impact()
    {
        Destroy(this);
    }

    

    private void OnTriggerEnter(Collider c)
    {
        // Ignores other destructibles, triggers and inactive objects. Otherwise every Destructible
        // under this object's movable is broken.
        if(c.GetComponent<Destructible>() == null && !c.isTrigger && c.gameObject.activeSelf == true)
        {
            IMovable moveable = MovableBackup.TryGetComponent<IMovable>(gameObject);
            
            if(moveable != null)
            {
                foreach(Destructible des in MovableBackup.GetComponentsInChildern<Destructible>(moveable.gameObject))
                {
                    des.Impact();
                }
            }
        }
    }
}
