/*
 * Hides its GameObject as soon as it wakes.
 */
using UnityEngine;

public class DemoObject : MonoBehaviour
{
	private void Awake()
	{
		base.gameObject.SetActive(false);
	}
}
