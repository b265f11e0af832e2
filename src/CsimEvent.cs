/*
 * Defines a Unity asset that holds an editable list of events, plus the event type itself. The
 * asset appends, removes, renumbers and duplicates events, keeping each EventID equal to its list
 * index and keeping each followinEventID pointing at the right event after a removal. Each event
 * owns an ordered list of actions, a countdown delay that is armed by TriggerDelay and lowered by
 * DecreaseDelay, which gates CanHappen, and per-fame-level encounter bounds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "CsimEventsAsset", menuName = "CsimEventsAsset")]
public class CsimEventsAsset : ScriptableObject
{
	public List<CsimEvent>events;

	public CsimEventsAsset(){}

	public void AddElement(int ID)
	{
		events.Add (new CsimEvent(ID));
	}
		
	public void AddElement(CsimEvent newEvent = null){
		if (newEvent == null) {
			// The new ID is the current count, so it equals the index the event lands at.
			events.Add (new CsimEvent (events.Count));
		} else {
			// A supplied event is appended as is and is not given a new ID.
			events.Add(newEvent);
		}
	}

	/// <summary>
	/// Removing index 2 of five events shifts events 3 and 4 down to IDs 2 and 3, and a
	/// followinEventID of 4 becomes 3. A link equal to the removed index is left unchanged.
	/// </summary>
	public void RemoveEventAtIndex(int index)
	{
		events.RemoveAt (index);

		// This block runs only when the removed element was not the last one.
		if (index < events.Count) {
			for (int a = 0; a < events.Count; a++) {
				if (a >= index) {
					events[a].EventID = a;
				}
				if (events[a].followinEventID > index){
					events[a].followinEventID--;
				}
			}
		}
	}

	public void RemoveAll(){
		events.Clear ();
	}

	public void RemoveElement(int index)
	{
		events.RemoveAt (index);
	}

	public void Duplicate(int index){
		CsimEvent copyEvent = events [index];
		CsimEvent newEvent = LanleTix.Extensions.CopyObject<CsimEvent> (copyEvent);
		// The copy goes through the non-null branch, so it keeps the EventID it was copied with.
		AddElement (newEvent);
	}
}


[System.Serializable]
public class CsimEvent
{
	public int EventID;
	public string Name;
	public float Priority;
	public int ExperienceGain;

	//Egzecution logic
	public bool IsObligatory;
	public bool requiresRecipe;
	public bool isRandom;
	public float decreasedProbability;
	public bool AlwaysAvailable;
	public float EventDelayTime;
	public int followinEventID;

	//Achivments
	public int RequiredFameLevel;

	//Random Events Spawn Logic
	public int TriggeredOnDay;
	public DayTimeType dayTime;
	[System.Serializable]
	public struct XY
	{
		/// <summary>
		/// x holds the minimum and y holds the maximum, as written by SetMaxEncountersPerFameLevel.
		/// </summary>
		public float x,  y;
		public void Set(float nX, float nY){
			x = nX;
			y = nY;
		}
	}
	public List<XY> randomEventMaxEncounters;

	float currentDelay;
	public List<CsimEventAction> actions;

	float prevDaysEncounters;


	public CsimEvent(){
		Initialize ();
	}

	public CsimEvent(int ID){
		Initialize ();
		EventID = ID;
	}

	private void Initialize(){
		Name = "NewEvent";
		Priority = 0;
		EventID = 0;
		IsObligatory = false;
		AlwaysAvailable = false;
		EventDelayTime = 0f;
		followinEventID = -1;
		RequiredFameLevel = 0;
		actions = new List<CsimEventAction>();
		// The 6 sets the capacity only. The list starts empty, so SetMaxEncountersPerFameLevel
		// ignores every level until entries are added.
		randomEventMaxEncounters = new List<XY> (6);
		currentDelay = 0f;
		prevDaysEncounters = 0f;
		ExperienceGain = 0;
	}

	public void TriggerDelay(){
		if (EventDelayTime != 0){
			currentDelay = EventDelayTime;
		}
	}

	/// <summary>
	/// Lowers the delay by one per call. With EventDelayTime 3, three calls after TriggerDelay
	/// bring it to 0 and let CanHappen return true.
	/// </summary>
	public void DecreaseDelay(){
		currentDelay--;
	}

	public bool CanHappen(){
		// A zero EventDelayTime disables gating, whatever currentDelay holds.
		if (EventDelayTime != 0 && currentDelay > 0){
			return false;
		}
		return true;
	}

	public void AddAction(){
		actions.Add (new CsimEventAction ());
	}

	public void AddAction(string name){
		actions.Add (new CsimEventAction (name));
	}

	/// <summary>
	/// Swaps the action with its predecessor. At index 0 nothing changes, and MoveStrategyDown
	/// likewise does nothing at the last index.
	/// </summary>
	public void MoveStrategyUp(int strategyToMoveIndex){
		if (strategyToMoveIndex > 0) {
			var tempAction = actions [strategyToMoveIndex - 1];
			actions [strategyToMoveIndex - 1] = actions [strategyToMoveIndex];
			actions [strategyToMoveIndex] = tempAction;
		}
	}

	public void MoveStrategyDown(int strategyToMoveIndex){
		if (strategyToMoveIndex < actions.Count-1) {
			var tempAction = actions [strategyToMoveIndex + 1];
			actions [strategyToMoveIndex + 1] = actions [strategyToMoveIndex];
			actions [strategyToMoveIndex] = tempAction;
		}
	}

	public void RemoveActionAtPos(int index){
		actions.RemoveAt(index);
	}

	public void SetMaxEncountersPerFameLevel(int fameLevel, float min, float max){
		if (fameLevel < randomEventMaxEncounters.Count){
			XY encounters = randomEventMaxEncounters[fameLevel];
			encounters.Set (min, max);
			// XY is a struct, so the list indexer returns a copy, and the changed copy must be
			// written back.
			randomEventMaxEncounters[fameLevel] = encounters;
		}
	}

	public void SetPrevDaysEncounters(float newEn){
		prevDaysEncounters = newEn;
	}

	public float getPrevDaysEncounters(){
		return prevDaysEncounters;
	}
}
