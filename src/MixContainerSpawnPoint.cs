/*
 * A spawn point that refuses any movable while its mixer flag is set.
 */
using UnityEngine;

public class MixContainerSpawnPoint : SpawnPoint
{
	public bool IsMixerOn { get; set; }

	public MixContainerSpawnPoint()
	{
	}
	protected override bool CheckMove(IMovable movable)
	{
		return !IsMixerOn;
	}
}
