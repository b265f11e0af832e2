/*
 * Central ticker for ITicking objects. In each frame with positive deltaTime, it ticks thermal
 * area checkers in rotating batches spread over several frames, and ticks every physics sound
 * object. Registered objects live in public lists that other code fills. The static Me is set in
 * Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TickTock : MonoBehaviour
{
    static TickTock me;
    [HideInInspector]
    public List<ThermalAreaChecker> thermalAreaCheckers = new List<ThermalAreaChecker>();

    [HideInInspector]
    public List<PhysSound.PhysSoundObject> physSounds = new List<PhysSound.PhysSoundObject>();

    /// <summary>
    /// Number of frames a full pass over thermalAreaCheckers is roughly spread across.
    /// </summary>
    public int turns = 3;

    public static TickTock Me
    {
        get
        {
            if (me == null)
                return null;

            return me;
        }
        private set
        {
            me = value;
        }

    }

    int lastThermal;
    int lastHeatTrigger;
    int lastPhysSound;

    void Awake()
    {
        Me = this;
    }

    void Start()
    {

    }

    /// <summary>
    /// Returns the last index of the next batch. It adds ceil(count / turns) to the start and
    /// clamps to count - 1. Example: count 10, turns 3, last 0 gives 4, so indices 0 to 4 tick.
    /// </summary>
    int GetMaxIndex(int last, int count, int turns)
    {
        if (count == 0)
        {
            return -1;
        }

        // Zero turns would divide by zero here.
        int val = last + Mathf.CeilToInt((float)count / turns);
        if (val >= count)
        {
            val = count - 1;
        }
        return val;
    }

    /// <summary>
    /// Ticks list[lastIndex] through the batch end, then stores where the next frame starts. Once
    /// past the end, it wraps to 0. Example: with 10 items and turns 3, frames cover 0 to 4, then 5
    /// to 9, then wrap. An empty or shrunken list yields a batch end below the start, so nothing
    /// ticks and the index resets to 0.
    /// </summary>
    protected void TickLoop<T>(List<T> list, ref int lastIndex) where T : ITicking
    {
        int max = 0;
        max = GetMaxIndex(lastIndex, list.Count, turns);
        int i = 0;
        // An exception stops the rest of this frame's batch; the index still advances past the
        // failing item, so the next frame resumes after it.
        try
        {
            for (i = lastIndex; i <= max; i++)
            {
                list[i].Tick();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception caught in TickTock loop: " + e.Message);
            i++;
        }

        lastIndex = i;
        if (lastIndex > (list.Count - 1))
        {
            lastIndex = 0;
        }
    }

    /// <summary>
    /// Ticks every item each frame. An exception stops the remaining items for that frame, and the
    /// next frame starts again from the first.
    /// </summary>
    protected void TickAll<T>(List<T> list) where T : ITicking
    {
        try
        {
            foreach (var item in list)
            {
                item.Tick();
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("Exception caught in TickTock all loop: " + e.Message);
        }

    }

    void Update()
    {
        // Frames with no elapsed time, such as while the game is paused, tick nothing and leave
        // the batch position unchanged.
        if (Time.deltaTime <= 0)
        {
            return;
        }

        TickLoop(thermalAreaCheckers, ref lastThermal);
        TickAll(physSounds);
    }
}
