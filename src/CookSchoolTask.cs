/*
 * One lesson step built from its children. On first Init it splits setup elements into those
 * applied at Begin and those marked AtFinale, and it gathers finish conditions and reminders.
 * IsFinished latches once every condition holds, and Finale applies the finale elements. Reminders
 * tick only while the game is not paused.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class CookSchoolTask : MonoBehaviour
{
    ICookSchoolTaskSetupElement[] setup;
    ICookSchoolTaskSetupElement[] finale;
    ICookSchoolTaskFinishCondition[] conditions;

    public bool ContainsQuests
    {
        get
        {
            // Checks setup elements only, and is false before Init has run.
            return setup != null && setup.Any(x => x is CS.Quests.CSQuestCondition);
        }
    }

    bool initialized;

    public bool Done { get { return done; } private set { done = value; } }

    public void Init()
    {
        if(!initialized)
        {
            var elements = GetComponentsInChildren<ICookSchoolTaskSetupElement>(true);

            var setupElements = new List<ICookSchoolTaskSetupElement>();
            var finaleElements = new List<ICookSchoolTaskSetupElement>();
            foreach (var se in elements)
            {
                var seo = se as ICookSchoolTaskSetupOrFinaleElement;
                // Elements without the setup-or-finale interface always count as setup.
                if (seo == null || !seo.AtFinale)
                    setupElements.Add(se);
                else if (seo.AtFinale)
                    finaleElements.Add(se);
            }

            setup = setupElements.ToArray();
            finale = finaleElements.ToArray();
            conditions = GetComponentsInChildren<ICookSchoolTaskFinishCondition>(true);

            reminders = GetComponentsInChildren<CookSchoolTaskReminder>(true);
            initialized = true;
        }
    }

    CookSchoolTaskReminder[] reminders;

    void Update()
    {
        if (GameManager.Paused)
            return;

        foreach (var r in reminders)
            r.Tick(Time.unscaledDeltaTime);
    }

    void Awake()
    {
        Init();
    }

    public virtual void Begin()
    {
        // Init also runs here in case Begin comes before Awake; the initialized flag makes repeat
        // calls no-ops.
        Init();

        foreach (var e in setup)
            e.Apply();
    }

    bool done;
    public bool IsFinished()
    {
        if (done)
            return true;

        bool finished = true;

        // Every condition's Check is called, even after one fails.
        foreach (var c in conditions)
        {
            if (!c.Check())
                finished = false;
        }

        // Once true, done is never cleared, so later calls return true without checking.
        done = finished;

        return finished;
    }

    public void Finale()
    {
        foreach (var e in finale)
            e.Apply();
    }
}
