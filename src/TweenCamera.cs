/*
 * Records and replays a camera fly-through with function keys. F10 stores this object's position,
 * rotation and a 1 second duration as a new waypoint, F11 plays the waypoints back with DOTween,
 * and F12 clears them. During playback player control and kitchen clicks are off, and completion
 * restores them with the camera's parent and starting pose. OnGUI offers save, load, a path toggle
 * and per-waypoint duration sliders.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

public class TweenCamera : MonoBehaviour
{
	[Serializable]
	public class TweenSave
	{
		[SerializeField]
		public List<Vector3> points;

		[SerializeField]
		public List<Vector3> angles;

		[SerializeField]
		public List<float> times;
	}

	/// <summary>
	/// When true, position follows one Catmull-Rom path through all points instead of straight
	/// moves between them.
	/// </summary>
	private bool pathMove;

	/// <summary>
	/// points, angles and times run in parallel: index i of each describes one waypoint.
	/// </summary>
	private List<Vector3> points = new List<Vector3>();

	private List<Vector3> angles = new List<Vector3>();

	private List<float> times = new List<float>();

	private bool showGUI = true;

	private void Start()
	{
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.F10))
		{
			points.Add(base.transform.position);
			angles.Add(base.transform.rotation.eulerAngles);
			times.Add(1f);
		}
		// Playback needs at least one recorded point.
		if (Input.GetKeyDown(KeyCode.F11) && points.Count > 0)
		{
			Player.Me.enabled = false;
			LanleTix.Singleton<KitchenInput>.Me.DisableClick();
			// The camera is detached so it moves in world space; the parent and the starting pose
			// are saved here for OnComplete to put back.
			Transform parent = Camera.main.transform.parent;
			Camera.main.transform.parent = null;
			Quaternion startRotation = Camera.main.transform.rotation;
			Vector3 startPosition = Camera.main.transform.position;
			showGUI = false;
			Camera.main.transform.position = points[0];
			Camera.main.transform.rotation = Quaternion.Euler(angles[0]);
			Sequence s = DG.Tweening.DOTween.Sequence();
			// Each step from waypoint i-1 to i lasts times[i], so times[0] only matters in path
			// mode; durations 1, 2, 3 give a 5 second sequence.
			for (int i = 1; i < points.Count; i++)
			{
				Sequence s2 = DG.Tweening.DOTween.Sequence();
				if (!pathMove)
				{
					// In path mode the position tween is left out because the path tween below
					// moves the object.
					s2.Insert(0f, base.transform.DOMove(points[i], times[i]).SetEase(Ease.Linear));
				}
				s2.Insert(0f, base.transform.DORotate(angles[i], times[i]).SetEase(Ease.Linear));
				s.Append(s2);
			}
			if (pathMove)
			{
				// The path gets one second per waypoint; at each waypoint its timeScale becomes
				// times[ind], so there a larger value plays faster rather than longer.
				Tween pathTween = base.transform.DOPath(points.ToArray(), points.Count, PathType.CatmullRom);
				pathTween.OnWaypointChange(delegate(int ind)
				{
					pathTween.timeScale = times[ind];
				});
				s.Insert(0f, pathTween);
			}
			s.OnComplete(delegate
			{
				Player.Me.enabled = true;
				LanleTix.Singleton<KitchenInput>.Me.EnableClick();
				Camera.main.transform.parent = parent;
				Camera.main.transform.position = startPosition;
				Camera.main.transform.rotation = startRotation;
				showGUI = true;
			});
		}
		if (Input.GetKeyDown(KeyCode.F12))
		{
			points.Clear();
			angles.Clear();
			times.Clear();
		}
	}

	/// <summary>
	/// Writes the three lists as indented JSON with SaveLoadManager's serializer settings under the
	/// key "cam".
	/// </summary>
	private void Save()
	{
		TweenSave value = new TweenSave
		{
			points = points,
			angles = angles,
			times = times
		};
		LanleTix.Singleton<SaveLoadManager>.Me.SaveObjects("cam", JsonConvert.SerializeObject(value, Formatting.Indented, LanleTix.Singleton<SaveLoadManager>.Me.Settings));
	}

	/// <summary>
	/// The current lists are replaced only when a save was found under "cam".
	/// </summary>
	private void Load()
	{
		TweenSave tweenSave = LanleTix.Singleton<SaveLoadManager>.Me.Load<TweenSave>("cam");
		if (tweenSave != null)
		{
			points = tweenSave.points;
			angles = tweenSave.angles;
			times = tweenSave.times;
		}
	}

	private void OnGUI()
	{
		// The panel is hidden when no points exist and while playback runs.
		if (points.Count <= 0 || !showGUI)
		{
			return;
		}
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Save [") || Input.GetKeyDown(KeyCode.LeftBracket))
		{
			Save();
		}
		if (GUILayout.Button("Load ]") || Input.GetKeyDown(KeyCode.RightBracket))
		{
			Load();
		}
		GUILayout.EndHorizontal();
		pathMove = GUILayout.Toggle(pathMove, "PathMove");
		for (int i = 0; i < times.Count; i++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(i.ToString(), GUILayout.Width(50f));
			// Each waypoint's duration can be set between 0 and 10.
			times[i] = GUILayout.HorizontalSlider(times[i], 0f, 10f, GUILayout.Width(100f));
			GUILayout.Label(times[i].ToString("n2"), GUILayout.Width(50f));
			GUILayout.EndHorizontal();
		}
	}
}
