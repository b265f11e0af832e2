/*
 * Window that lists contest results: the top three places, an optional divider, and the player's
 * own line when they placed fourth or lower. Rival lines get random participant name IDs, each
 * drawn once from a fixed pool. Opening the window pauses game time and closing it resumes time
 * and sets Accepted. PrepareContestSummary also starts the fame summary animation for the day.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIContestSummary : GUIGenericWindow
{
	[SerializeField]
	private GUIContestSummaryLine linePrefab;
	[SerializeField]
	private GameObject dividerPrefab;
	[SerializeField]
	private Transform linesParent;
	[SerializeField]
	private List<GameObject> spawnedLines;
	[SerializeField]
	private GUIFameSummary fameSummary;

	public bool Accepted { get; private set; }

	/// <summary>
	/// Rival name keys are this prefix plus an index, for example "contest_participant_7".
	/// </summary>
	private string participantId = "contest_participant_";
	private int existingParticipants = 11; // Number of real restaurants we have currently ready in LOC file

	public override void OpenWindow()
	{
		base.OpenWindow();

		LanleTix.Singleton<GameManager>.Me.PauseTime();

		Accepted = false;
	}

	public override void CloseWindow()
	{
		base.CloseWindow();

		LanleTix.Singleton<GameManager>.Me.UnpauseTime();

		Accepted = true;
	}

	void Update()
	{
		// Right click on keyboard and left click on joystick both close the window.
		if(JoyfulInput.GetButtonDown("RightClick", InputLibraryType.KEYBOARD) || JoyfulInput.GetButtonDown("LeftClick", InputLibraryType.JOYSTICK))
		{
			CloseWindow();
		}
	}

	public void PrepareContestSummary(int place, List<float> results, PlayerStats.DayHistory thisDay, PlayerStats.DayHistory previousDay)
	{
		// Cleanup previously listed results
		for(int i = 0; i < spawnedLines.Count; i++)
		{
			Destroy(spawnedLines[i]);
		}
		spawnedLines.Clear();

		// Prepare Participiants ids
		List<int> ids = new List<int>();
		// Pool of indices 0 to 10. Each pick is removed, so no rival name repeats within one
		// summary.
		for(int i = 0; i < existingParticipants; i++)
		{
			ids.Add(i);
		}

		// Create top 3
		for(int i = 1; i <= 3; i++)
		{
			GUIContestSummaryLine line = Instantiate(linePrefab, linesParent);
			if(i == place)
			{
				line.SetData(i, "contest_you", results[3], true);
			}
			else
			{
				int id = ids[Random.Range(0, ids.Count)];
				ids.Remove(id);
				line.SetData(i, participantId + id.ToString(), results[i - 1]);
			}
			spawnedLines.Add(line.gameObject);
		}

		// The divider appears only when there is a gap, so place 4 follows the top three directly.
		if(place > 4)
		{
			spawnedLines.Add(Instantiate(dividerPrefab, linesParent));
		}

		// A place of 0 or below matches none of the branches, so the player gets no line at all.
		if(place >= 4)
		{
			GUIContestSummaryLine playerLine = Instantiate(linePrefab, linesParent);
			playerLine.SetData(place, "contest_you", results[3], true);
			spawnedLines.Add(playerLine.gameObject);
		}

		GUIFameSummary.Args args = new GUIFameSummary.Args()
		{
			fameDelta = (int)thisDay.dailyFame,
			pointsDelta = (int)thisDay.dailyCP,
			previousFame = (int)(previousDay != null ? previousDay.entireFame : 0f),
		};

		// The coroutine runs on the shared CoroutineManager rather than on this component, and
		// zero level-ups are passed.
		LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(fameSummary.ShowFame(args, 0.5f, 0));
	}
}
