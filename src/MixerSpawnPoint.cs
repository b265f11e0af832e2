/*
 * A spawn point on a mixer stand that accepts only mix containers and ties a placed container's
 * mixing to the stand's on and off events.
 */
using UnityEngine;

public class MixerSpawnPoint : SpawnPoint
{
	[SerializeField]
	private MixerStand mixerStand;

	public MixerSpawnPoint()
	{
	}
	public override void Awake()
	{
		base.Awake();
		if (mixerStand == null)
		{
			// Falls back to the MixerStand on this object or a parent when none is assigned in the
			// Inspector.
			mixerStand = base.GetComponentInParent<MixerStand>();
		}
	}
	protected override bool CheckMove(IMovable movable)
	{
		if (movable is MixContainer)
		{
			return base.CheckMove(movable);
		}
		return false;
	}
	public override void RegisterMovable(IMovable toRegister, bool copy, bool pay)
	{
		// Without a stand, registering does nothing and unregistering returns null without
		// releasing anything.
		if (mixerStand == null)
		{
			return;
		}
		base.RegisterMovable(toRegister, copy, pay);
		if (toRegister is MixContainer)
		{
			MixContainer mixContainer = (MixContainer)toRegister;
			// These subscriptions pair with the removals in UnregisterMovable; delegates add again
			// on each registration, so each register needs a matching unregister.
			mixerStand.OnSwitchOn += mixContainer.StartMix;
			mixerStand.OnSwitchOff += mixContainer.EndMix;
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("Mixer", base.transform, 1f, null, 0f, "SFX_Mixer_BaseLock", false, false);
		}
	}
	public override IMovable UnregisterMovable(IMovable what, bool stayInHand = false)
	{
		if (mixerStand == null)
		{
			return null;
		}
		if (what is MixContainer)
		{
			MixContainer mixContainer = (MixContainer)what;
			MixerStand ownerStand = (MixerStand)Owner;
			// A running blend is stopped before the container leaves the stand.
			if (ownerStand.IsRunning)
			{
				ownerStand.StopBlend();
			}
			this.mixerStand.OnSwitchOn -= mixContainer.StartMix;
			this.mixerStand.OnSwitchOff -= mixContainer.EndMix;
		}
		return base.UnregisterMovable(what, false);
	}
}
