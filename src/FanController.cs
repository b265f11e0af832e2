/*
 * FanController spins a set of transforms in cycles of random work and break periods. On each
 * Update, Check switches between phases when the current phase's time has passed. Each switch
 * tweens the speed multiplier over 2 s and plays an optional sound. Instances register in a static
 * list by id so a saved phase can be restored onto the matching fan after loading.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FanController : MonoBehaviour {
	public int id;
	public Vector3 value;
	public float workTimeMin;
	public float workTimeMax;
	public float breakTimeMin;
	public float breakTimeMax;
	public Space space = Space.Self;
	public List<Transform> rotateThis;
	public static List<FanController> fans = new List<FanController>();

	private float workTime;
	private float breakTime;
	private float mult;
	private bool working;
	private float startTime;

	public AudioSource introSound;
	public AudioSource outroSound;

	void Awake() {
		// Only fans enabled at Awake are registered, so disabled ones are neither found nor
		// restored by AfterLoad.
		if (this.enabled) {
			fans.Add(this);
		}
	}

	void OnDestroy() {
		fans.Remove(this);
	}

	void Start() {
		startTime = Time.time;
	}
	
	void Update()
	{
		Check();
		
		foreach (var f in rotateThis)
		{
			// Degrees per second given by value, scaled by mult, which runs from 0 when stopped to
			// 1 at full speed.
			f.Rotate(value * Time.deltaTime * mult, space);
		}
	}
	
	/// <summary>
	/// At start working is false and breakTime is 0, so the first work phase begins once Time.time
	/// passes the start time.
	/// </summary>
	void Check() {
		if (working && Time.time > startTime + workTime) {
			startTime = Time.time;
			breakTime = UnityEngine.Random.Range(breakTimeMin, breakTimeMax);
			working = false;
			// Always ramps from 1 down to 0 over 2 s, whatever mult currently holds.
			DOTween.To(x => { mult = x; }, 1f, 0f, 2f);
			if (outroSound != null)
				outroSound.Play();
		}
		if (!working && Time.time > startTime + breakTime) {
			startTime = Time.time;
			workTime = UnityEngine.Random.Range(workTimeMin, workTimeMax);
			working = true;
			DOTween.To(x => { mult = x; }, 0f, 1f, 2f);
			if (introSound != null)
				introSound.Play();
		}
	}

	public ISaveable SaveYourself() {
		return new FanControllerSave() {
			id = id,
			mult = mult,
			startTime = startTime,
			workTime = workTime,
			breakTime = breakTime,
			working = working
		};
	}
	
	public class FanControllerSave : ISaveable {
		public int id;
		public float workTime;
		public float breakTime;
		public float startTime;
		public float mult;
		public bool working;

		public void AfterLoad() {
			// Matches on id, so each fan needs a unique id; if none matches, only an error is
			// logged.
			var controller = fans.Find(ff => ff.id == id);
			if (controller != null) {
				controller.workTime = workTime;
				controller.breakTime = breakTime;
				controller.startTime = startTime;
				controller.mult = mult;
				controller.working = working;
			} else {
				Debug.LogError("LOAD: Missing FanController " + id);
			}
		}

		public void BeforeSave() {
		}

		/// <summary>
		/// Stores no binary data: it reports false with an empty id and null array.
		/// </summary>
		public bool BinaryData(out int id, out byte[] data) {
			data = null;
			id = int.MinValue;
			return false;
		}

		public void DeserializeBinary(Dictionary<int, byte[]> data) {
		}
	}
}
