/*
 * Adds to MovablePhysics the ability to show or hide a lid object, either at once or after a delay
 * in seconds run by a coroutine.
 */
using System.Collections;
using UnityEngine;

public class MovableLidPhysics : MovablePhysics
{
	public GameObject lid;

	public float moveStartDelay;

	public float moveEndDelay = 1.2f;

	public float registerToPlayerHandDelay;

	public float unregisterFromPlayerHandDelay = 1.2f;

	private bool lidActive;

	public void SetLid(bool value, float delay)
	{
		if ((bool)lid && lidActive != value)
		{
			// The flag changes at once, so a repeated call with the same value is ignored even
			// while a delayed change is pending. StopAllCoroutines cancels an earlier delayed
			// change that has not run yet.
			lidActive = value;
			StopAllCoroutines();
			if (delay > 0f)
			{
				StartCoroutine(SetLidCoroutine(value, delay));
			}
			else
			{
				lid.SetActive(value);
			}
		}
	}

	private IEnumerator SetLidCoroutine(bool value, float delay)
	{
		yield return new WaitForSeconds(delay);
		if ((bool)lid)
		{
			lid.SetActive(value);
		}
	}
}
