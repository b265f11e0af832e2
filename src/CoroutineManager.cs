/*
 * Singleton that runs delayed callbacks as coroutines on one object. Game-time and realtime waits
 * each keep two parallel lists, a DelayedAction and its Coroutine at the same index, so pause,
 * unpause, restart and stop walk both together. A finished wait removes its own pair before
 * invoking its action. Frame and end-of-frame waits are not tracked, and StopAllCoroutines also
 * empties both tracked lists.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


public class CoroutineManager : LanleTix.Singleton<CoroutineManager>
{
    /// <summary>
    /// Holds only the latest wait object; each coroutine creates its own before yielding.
    /// </summary>
    private WaitForSeconds waitForSeconds;
    private WaitForSecondsRealtime waitForSecondsRealtime;

    /// <summary>
    /// A value type, so every change is made on a copy and written back into the list, as the pause
    /// and unpause loops do.
    /// </summary>
    private struct DelayedAction
    {
        public Action action;
        /// <summary>
        /// Full delay, used on the first start and on every restart.
        /// </summary>
        public float baseTime;
        /// <summary>
        /// What is left of the wait since startTime, when it last started or resumed; a pause
        /// takes the time passed off it, so a resumed wait runs only for the rest.
        /// </summary>
        public float leftTime;
        /// <summary>
        /// Clock reading when the wait began or last resumed: Time.time for game-time waits,
        /// Time.realtimeSinceStartup for realtime ones.
        /// </summary>
        public float startTime;
        public bool paused;

        public DelayedAction(Action action, float time, float now)
        {
            this.action = action;
            this.baseTime = time;
            this.leftTime = time;
            this.startTime = now;
            this.paused = false;
        }

        public void Pause(float now)
        {
            paused = true;
            // A 5 s wait started at 10 and paused at 12 keeps leftTime 3; unpausing at 20 resets
            // startTime, so a second pause measures from 20.
            leftTime -= now - startTime;
        }

        public void Unpause(float now)
        {
            paused = false;
            startTime = now;
        }
    }

    private List<Coroutine> gametimeCoroutines = new List<Coroutine>();
    private List<DelayedAction> gametimeActions = new List<DelayedAction>();

    private List<Coroutine> realtimeCoroutines = new List<Coroutine>();
    private List<DelayedAction> realtimeActions = new List<DelayedAction>();

    #region UNITY_COROUTINE
    public new Coroutine StartCoroutine(IEnumerator routine)
    {
        return base.StartCoroutine(routine);
    }

    public new Coroutine StartCoroutine(string methodName)
    {
        return base.StartCoroutine(methodName);
    }

    public new void StopCoroutine(Coroutine routine)
    {
        base.StopCoroutine(routine);
    }

    /// <summary>
    /// The forget calls stop the tracked coroutines and empty their lists, so no entry outlives its
    /// coroutine.
    /// </summary>
    public new void StopAllCoroutines()
    {
        StopAndForgetWFSCoroutines();
        StopAndForgetWFSRCoroutines();
        base.StopAllCoroutines();
    }
    #endregion UNITY_COROUTINE

    #region WAIT_FOR_SECONDS
    public Coroutine StartWaitForSeconds(Action action, float timeInSeconds)
    {
        // The coroutine gets a copy of the entry just appended at the end of the list, not a
        // reference to it.
        gametimeActions.Add(new DelayedAction(action, timeInSeconds, Time.time));
        Coroutine coroutine = StartCoroutine(WaitForSecondsCoroutine(gametimeActions[gametimeActions.Count -1]));
        gametimeCoroutines.Add(coroutine);

        return coroutine;
    }

    private IEnumerator WaitForSecondsCoroutine(DelayedAction coroutineData, bool startFromLeftTime = false)
    {
        // A resumed wait runs for leftTime; any other start runs for the full baseTime.
        waitForSeconds = new WaitForSeconds(startFromLeftTime? coroutineData.leftTime: coroutineData.baseTime);
        yield return waitForSeconds;

        // IndexOf matches the struct copy by field values, so it finds the entry while the list
        // holds the values this coroutine started with. The pair is removed before the action
        // runs, so a wait the action starts is appended after the removal.
        RemoveWFSCoroutine(coroutineData);
        coroutineData.action();
    }

    private void RemoveWFSCoroutine(Coroutine routine)
    {
        int index = gametimeCoroutines.IndexOf(routine);
        gametimeCoroutines.Remove(routine);
        gametimeActions.RemoveAt(index);
    }

    private void RemoveWFSCoroutine(DelayedAction coroutineData)
    {
        // The index from the actions list is reused for the coroutine list, which holds only while
        // both lists stay aligned.
        int index = gametimeActions.IndexOf(coroutineData);
        gametimeActions.Remove(coroutineData);
        gametimeCoroutines.RemoveAt(index);
    }

    public void RestartWFSCoroutines()
    {
        // Every tracked wait that is not paused restarts from its full baseTime; paused ones stay
        // stopped until unpaused.
        for (int i = 0; i < gametimeCoroutines.Count; i++)
        {
            StopCoroutine(gametimeCoroutines[i]);
        }
        // Each restarted entry gets startTime now and leftTime back to baseTime: a 5 s wait that
        // is 4 s in fires 5 s after the restart, not 1 s.
        for (int i = 0; i < gametimeCoroutines.Count; i++)
        {
            if (!gametimeActions[i].paused)
            {
                gametimeActions[i] = new DelayedAction(gametimeActions[i].action, gametimeActions[i].baseTime, Time.time);
                gametimeCoroutines[i] = StartCoroutine(WaitForSecondsCoroutine(gametimeActions[i]));
            }
        }
    }

    public void PauseWFSCoroutines()
    {
        for (int i = 0; i < gametimeCoroutines.Count; i++)
        {
            // Already-paused entries are skipped so their leftTime is not reduced twice.
            if (!gametimeActions[i].paused)
            {
                DelayedAction delayedAction = gametimeActions[i];
                delayedAction.Pause(Time.time);
                gametimeActions[i] = delayedAction;
                StopCoroutine(gametimeCoroutines[i]);
            }
        }
    }

    public void UnpauseWFSCoroutines()
    {
        for (int i = 0; i < gametimeCoroutines.Count; i++)
        {
            if (gametimeActions[i].paused)
            {
                DelayedAction delayedAction = gametimeActions[i];
                delayedAction.Unpause(Time.time);
                gametimeActions[i] = delayedAction;
                // The old coroutine was stopped at pause, so its slot is overwritten with the
                // resumed one.
                gametimeCoroutines[i] = StartCoroutine(WaitForSecondsCoroutine(gametimeActions[i], true));
            }
        }
    }

    public void StopAndForgetWFSCoroutines()
    {
        for (int i = 0; i < gametimeCoroutines.Count; i++)
        {
            StopCoroutine(gametimeCoroutines[i]);
        }
        // Pending actions are dropped without running.
        gametimeActions.Clear();
        gametimeCoroutines.Clear();
    }
    #endregion

    #region WAIT_FOR_SECONDS_REALTIME
    public Coroutine StartWaitForSecondsRealtime(Action action, float timeInSeconds)
    {
        // Same scheme as the game-time waits, but measured with Time.realtimeSinceStartup and
        // WaitForSecondsRealtime, so Time.timeScale neither slows nor stops it.
        realtimeActions.Add(new DelayedAction(action, timeInSeconds, Time.realtimeSinceStartup));
        Coroutine coroutine = StartCoroutine(WaitForSecondsRealtimeCoroutine(realtimeActions[realtimeActions.Count - 1]));
        realtimeCoroutines.Add(coroutine);

        return coroutine;
    }

    private IEnumerator WaitForSecondsRealtimeCoroutine(DelayedAction coroutineData, bool startFromLeftTime = false)
    {
        waitForSecondsRealtime = new WaitForSecondsRealtime(startFromLeftTime ? coroutineData.leftTime : coroutineData.baseTime);
        yield return waitForSecondsRealtime;

        RemoveWFSRCoroutine(coroutineData);
        coroutineData.action();
    }

    private void RemoveWFSRCoroutine(Coroutine routine)
    {
        int index = realtimeCoroutines.IndexOf(routine);
        realtimeCoroutines.Remove(routine);
        realtimeActions.RemoveAt(index);
    }

    private void RemoveWFSRCoroutine(DelayedAction coroutineData)
    {
        int index = realtimeActions.IndexOf(coroutineData);
        realtimeActions.Remove(coroutineData);
        realtimeCoroutines.RemoveAt(index);
    }

    public void RestartWFSRCoroutines()
    {
        for (int i = 0; i < realtimeCoroutines.Count; i++)
        {
            StopCoroutine(realtimeCoroutines[i]);
        }
        for (int i = 0; i < realtimeCoroutines.Count; i++)
        {
            if (!realtimeActions[i].paused)
            {
                realtimeActions[i] = new DelayedAction(realtimeActions[i].action, realtimeActions[i].baseTime, Time.realtimeSinceStartup);
                realtimeCoroutines[i] = StartCoroutine(WaitForSecondsRealtimeCoroutine(realtimeActions[i]));
            }
        }
    }

    public void PauseWFSRCoroutines()
    {
        for (int i = 0; i < realtimeCoroutines.Count; i++)
        {
            if (!realtimeActions[i].paused)
            {
                DelayedAction delayedAction = realtimeActions[i];
                delayedAction.Pause(Time.realtimeSinceStartup);
                realtimeActions[i] = delayedAction;
                StopCoroutine(realtimeCoroutines[i]);
            }
        }
    }

    public void UnpauseWFSRCoroutines()
    {
        for (int i = 0; i < realtimeCoroutines.Count; i++)
        {
            if (realtimeActions[i].paused)
            {
                DelayedAction delayedAction = realtimeActions[i];
                delayedAction.Unpause(Time.realtimeSinceStartup);
                realtimeActions[i] = delayedAction;
                realtimeCoroutines[i] = StartCoroutine(WaitForSecondsRealtimeCoroutine(realtimeActions[i], true));
            }
        }
    }

    public void StopAndForgetWFSRCoroutines()
    {
        for (int i = 0; i < realtimeCoroutines.Count; i++)
        {
            StopCoroutine(realtimeCoroutines[i]);
        }
        realtimeActions.Clear();
        realtimeCoroutines.Clear();
    }
    #endregion

    #region WAIT_FOR_END_OF_FRAME
    public Coroutine StartWaitForEndOfFrame(Action action)
    {
        return StartCoroutine(WaitForEndOfFrameCoroutine(action));
    }

    private IEnumerator WaitForEndOfFrameCoroutine(Action action)
    {
        // Runs the action once rendering of the current frame has finished.
        yield return new WaitForEndOfFrame();
        action();
    }
    #endregion WAIT_FOR_END_OF_FRAME

    #region WAIT_FOR_NEXT_FRAME
    public Coroutine StartWaitForNextFrame(Action action)
    {
        return StartCoroutine(WaitForNextFrameCoroutine(action));
    }

    private IEnumerator WaitForNextFrameCoroutine(Action action)
    {
        // Skips exactly one frame before running the action.
        yield return null;
        action();
    }
    #endregion WAIT_FOR_NEXT_FRAME

    #region WAIT_FOR_FRAMES
    public Coroutine StartWaitForFrames(int count, Action action)
    {
        return StartCoroutine(WaitForFramesCoroutine(count, action));
    }

    private IEnumerator WaitForFramesCoroutine(int count, Action action)
    {
        // A count of zero or less never runs the action; count 3 yields three frames and then runs
        // it.
        if(count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                yield return null;
            }
            action();
        }
    }
    #endregion
}
