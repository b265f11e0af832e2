/*
 * Gas torch tool toggled by the alternate click while held. Turning it on plays the fire particles
 * and enables the light and the heat trigger object; turning it off reverses all three. ActiveTime
 * counts seconds while the torch is on and drives a two-step sound: a start sound on the first
 * active frame, then a running loop once 0.25 s have passed.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Blowtorch : MovableTool
{
	[SerializeField]
	private ParticleSystem _fire;
	[SerializeField]
	private Light _light;
	[SerializeField]
	private HeatTrigger _heatTrigger;

	public bool IsActive { get; private set; }
	public override void Update()
	{
		if (GameManager.Paused)
			return;

		base.Update();
		if (KitchenInput.IsInPlayerHand(this))
		{
			if (JoyfulInput.GetButtonDown("AltClick", InputLibraryType.BOTH))
			{
				if (IsActive)
				{
					TurnOff();
				}
				else
				{
					TurnOn();
				}
			}
		}
		// Reset to zero while off, so timing restarts from the next TurnOn.
		if (IsActive)
			ActiveTime += Time.deltaTime;
		else
		{
			ActiveTime = 0f;
		}

		UpdateSounds();
	}
	private void TurnOn()
	{
		if (!_fire.isPlaying)
		{
			_fire.Play();
			_heatTrigger.gameObject.SetActive(true);
			IsActive = true;
			_light.enabled = true;
        }
	}

	private void TurnOff()
	{
        if (!_fire.isStopped)
        {
			_fire.Stop();
			_heatTrigger.gameObject.SetActive(false);
			IsActive = false;
			_light.enabled = false;
			MasterAudio.StopAllSoundsOfTransform(transform);
			MasterAudio.PlaySound3DFollowTransformAndForget("Gas_Torch", transform, 1f, null, 0f, "SFX_Gas_Torch_OFF");
            // Cleared so that the next activation plays the start sound and the loop again.
            isLoopPlayed = false;
            isBeginPlayed = false;
		}
	}

    private void Start()
	{
		// Forces the off state at startup, which stops the particles if they are playing and hides
		// the heat trigger and light.
		TurnOff();
	}

    private float ActiveTime;
    private bool isLoopPlayed;
    private bool isBeginPlayed;
    private void UpdateSounds()
    {
        // The loop check comes first, so once ActiveTime passes 0.25 the start sound is cut and
        // replaced by the loop. The else-if plays the start sound only on the earlier frames.
        if (ActiveTime > 0.25f
            && !isLoopPlayed)
        {
            MasterAudio.StopAllSoundsOfTransform(transform);
            MasterAudio.PlaySound3DFollowTransformAndForget("Gas_Torch", transform, 1f, null, 0f, "SFX_Gas_Torch_Running_LOOP");
			isLoopPlayed = true;
        }
        else if (ActiveTime > 0f && !isBeginPlayed)
        {
			MasterAudio.PlaySound3DFollowTransformAndForget("Gas_Torch", transform, 1f, null, 0f, "SFX_Gas_Torch_Start_Beginning");
            isBeginPlayed = true;
        }
    }
}
