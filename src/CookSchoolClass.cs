/*
 * Runs a lesson as an ordered sequence of child CookSchoolTask objects, with one active at a time.
 * Begin activates the lesson and the chosen task. Update then steps the TaskFinishCheck coroutine
 * by hand: it notices a finished task, runs its finale, waits for the intercom queue to drain and
 * moves on. After the last task, Finish deactivates it and raises OnFinished.
 */
using System.Collections.Generic;
using UnityEngine;

public class CookSchoolClass : MonoBehaviour
{
    public int id;
    public CookSchoolChallengeBase challange;
    protected CookSchoolTask[] tasks;
    public int CurrentTaskIndex;

    public CookSchoolTask CurrentTask { get; protected set; }
    public System.Action<CookSchoolClass> OnFinished;
    public System.Action<int> OnStart;

    protected System.Collections.IEnumerator timelyCheck;
    protected float nextCheckTime;

    protected void Awake()
    {
        challange = GetComponentInChildren<CookSchoolChallengeBase>(true);
        // Task order is the child hierarchy order, inactive children included, and
        // CurrentTaskIndex indexes this array.
        tasks = GetComponentsInChildren<CookSchoolTask>(true);
        // Created once, so the check loop keeps its state across Begin calls.
        timelyCheck = TaskFinishCheck();
    }

    protected void Update()
    {
        if (Time.unscaledTime > nextCheckTime)
        {
            // A yielded float delays the next step by that many unscaled seconds. A null yield
            // leaves nextCheckTime in the past, so the next frame steps again.
            if (timelyCheck.MoveNext())
            {
                if (timelyCheck.Current is float)
                    nextCheckTime = Time.unscaledTime + (float)timelyCheck.Current;
            }
        }
    }

    private System.Collections.IEnumerator TaskFinishCheck()
    {
        while (true)
        {
            if (CurrentTask && CurrentTask.IsFinished())
            {
                CurrentTask.Finale();
                // Each frame, advancing waits while the intercom reports a queued priority of 0 or
                // more.
                while(GUIKitchen.Me.intercom.HighestPriorityInCurrentQueue >= 0)
                {
                    yield return null;
                }
                Debug.Log("Task completed: " + (CurrentTask ? CurrentTask.name : "null"));
                Next();
                if (CurrentTask)
                {
                    Debug.Log("Task started: " + CurrentTask.name);
                }
            }
            yield return .1f;
        }
    }

    public void Begin(int startTaskIndex = 0)
    {
        CurrentTaskIndex = startTaskIndex;
        gameObject.SetActive(true);

        foreach (var t in tasks)
            t.gameObject.SetActive(false);

        // An out-of-range index is logged and the first task starts instead; OnStart fires in both
        // branches.
        if (startTaskIndex < tasks.Length)
        {
            Debug.Log("Lesson started from selected part");
            BeginTask(tasks[startTaskIndex]);
            OnStart?.Invoke(id);
        }
        else
        {
            Debug.LogError($"Cannot start lesson at task {startTaskIndex}, lesson has only {tasks.Length} tasks.");
            if (tasks.Length > 0)
                BeginTask(tasks[0]);
            OnStart?.Invoke(id);
        }
    }

    protected System.Collections.IEnumerator _begin()
    {
        gameObject.SetActive(true);

        foreach (var t in tasks)
            t.gameObject.SetActive(false);

        // Waits two frames before starting the first task; CurrentTaskIndex is not touched here.
        yield return null;
        yield return null;

        if (tasks.Length > 0)
            BeginTask(tasks[0]);
    }

    protected virtual void BeginTask(CookSchoolTask task)
    {
        // Deactivates the outgoing task first; passing null does only that.
        if (CurrentTask != null)
            CurrentTask.gameObject.SetActive(false);

        CurrentTask = task;

        if (CurrentTask != null)
        {
            CurrentTask.gameObject.SetActive(true);
            CurrentTask.Begin();
        }
    }

    protected void Next()
    {
        CurrentTaskIndex++;

        if (CurrentTaskIndex < tasks.Length)
        {
            BeginTask(tasks[CurrentTaskIndex]);
        }
        else
        {
            Finish();
        }
    }

    protected void Finish()
    {
        BeginTask(null);
        Debug.Log("<size=24><i>CLASS FINISHED</i></size>");

        OnFinished?.Invoke(this);
    }

    public virtual bool Finished { get { return CurrentTaskIndex >= tasks.Length; } }
}
