/*
 * Plays ambient sounds through MasterAudio at scene transforms. TurnOn starts three layers. The
 * city layer switches between its normal, rush and calm variants on every in-game hour through a
 * TimeManager callback. The restaurant layer starts once. A helicopter pass plays at random
 * intervals, with DOTween moving a generated transform from the start point to the end point.
 * currentType remembers which city variant is playing, so a clip is only restarted when the hour
 * maps to a different variant. SetVolume sets the city and restaurant groups only, and
 * CloseAllSounds stops this behaviour's coroutines, which ends the helicopter schedule.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using LanleTix;
public class AmbientManager : LanleTix.Singleton<AmbientManager>
{
	public enum CitySoundTypes
	{
		Normal,
		Calm,
		Rush
	}

	[Header("City")]
	public Transform CitySoundPosition;
	[ReadOnly]
	public CitySoundTypes currentType = CitySoundTypes.Normal;
	/// <summary>
	/// Each Vector2 is a half-open hour range from x up to but not including y, so (15, 20) covers
	/// hours 15 through 19.
	/// </summary>
	public List<Vector2> RushHourTime = new List<Vector2>
	{
		new Vector2(15, 20)
	};
	public List<Vector2> CalmHourTime = new List<Vector2>
	{
		new Vector2(11, 13)
	};

	public Transform StartHeliPoint;
	public Transform EndHeliPoint;
	[Header("Heli")]
	public Vector2 RandomLimitsBetweenHeliSound = new Vector2(120,240);
	public float DurationTime = 12.0f;
	[HideInInspector]
	Transform HeliSoundPosition;
	[Header("Restaurance")]
	public Transform RestauranceSoundPosition;

	public void TurnOn()
	{
		SetCitySounds();
		SetHeliPassingby();
		SetRestaurantSound();
	}

	public void SetVolume(float volume)
	{
		MasterAudio.SetGroupVolume("Ambient_City", volume);
		MasterAudio.SetGroupVolume("Ambient_City_Rush", volume);
		MasterAudio.SetGroupVolume("Ambient_City_Calm", volume);
		MasterAudio.SetGroupVolume("Ambient_Restaurant", volume);
	}

	#region Sound city traffic bustle
	void SetCitySounds()
	{
		// The callback fires only on later hour changes, so the normal variant is started at once
		// and fixed up on the next hour.
		TimeManager.Me.Register(TimeEventType.NextHour, SetCitySoundByTime);
		PlayStartCitySound();
	}

	void PlayStartCitySound()
	{
		MasterAudio.PlaySound3DFollowTransformAndForget("Ambient_City", CitySoundPosition);
		currentType = CitySoundTypes.Normal;
	}

	void SetCitySoundByTime(TimeManager tm)
	{
		// Calm ranges are checked after rush ranges, so an hour in both becomes Calm, and an hour
		// in neither stays Normal. With the defaults, hour 12 gives Calm, hour 16 gives Rush and
		// hour 20 gives Normal.
		CitySoundTypes newType = CitySoundTypes.Normal;
		foreach (var v in RushHourTime)
			if (tm.Hour >= v.x && tm.Hour < v.y)
			{
				newType = CitySoundTypes.Rush;
				break;
			}
		foreach (var v in CalmHourTime)
			if (tm.Hour >= v.x && tm.Hour < v.y)
			{
				newType = CitySoundTypes.Calm;
				break;
			}
		if (newType != currentType)
		{
			// The old variant is stopped before the new one starts, so only one city clip follows
			// the transform.
			MasterAudio.StopAllSoundsOfTransform(CitySoundPosition);
			switch (newType)
			{
				case CitySoundTypes.Normal:
					MasterAudio.PlaySound3DFollowTransformAndForget("Ambient_City", CitySoundPosition);
					break;
				case CitySoundTypes.Rush:
					MasterAudio.PlaySound3DFollowTransformAndForget("Ambient_City_Rush", CitySoundPosition);
					break;
				case CitySoundTypes.Calm:
					MasterAudio.PlaySound3DFollowTransformAndForget("Ambient_City_Calm", CitySoundPosition);
					break;
			}
			currentType = newType;
		}
	}
	#endregion

	#region Sound helicopter passingby
	void SetHeliPassingby()
	{
		CreateHeliTransformObject();
		StartCoroutine(HeliSoundLoop());
	}

	IEnumerator HeliSoundLoop()
	{
		// Waits a uniformly random number of seconds between x and y, 120 to 240 by default.
		yield return new WaitForSeconds(Random.Range(RandomLimitsBetweenHeliSound.x, RandomLimitsBetweenHeliSound.y));
		PlayHeliSound();
		// Unity runs a yielded enumerator as a nested coroutine, so the wait-and-play cycle
		// repeats until the coroutines are stopped.
		yield return HeliSoundLoop();
	}

	[ContextMenu("Play Heli Sound")]
	void PlayHeliSound()
	{
		CreateHeliTransformObject();
		// The transform is snapped back to the start every pass, so the sound always travels from
		// start to end over DurationTime seconds, and the tween's OnComplete stops it on arrival.
		HeliSoundPosition.transform.position = StartHeliPoint.transform.position;
		MasterAudio.PlaySound3DFollowTransformAndForget("Ambient_Heli", HeliSoundPosition);
		HeliSoundPosition.transform.DOMove(EndHeliPoint.transform.position, DurationTime).OnComplete(() => MasterAudio.StopAllSoundsOfTransform(HeliSoundPosition));
	}

	void CreateHeliTransformObject()
	{
		// The transform is created once and reused, and PlayHeliSound also calls this, so the
		// context menu entry works before TurnOn.
		if (HeliSoundPosition == null)
		{
			HeliSoundPosition = new GameObject().transform;
			HeliSoundPosition.name = "HeliSound";
		}
	}
	#endregion

	#region Sound restaurant
	void SetRestaurantSound()
	{
		MasterAudio.PlaySound3DFollowTransformAndForget("Ambient_Restaurant", RestauranceSoundPosition);
	}
	#endregion

	public void CloseAllSounds()
	{
		StopAllCoroutines();
	}
}
