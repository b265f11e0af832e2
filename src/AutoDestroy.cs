/*
 * Destroys its own GameObject TimeToDestroy seconds after Start runs.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
	public float TimeToDestroy = 2.0f;
	
	void Start () 
	{
		Destroy(gameObject, TimeToDestroy);
	}
}
