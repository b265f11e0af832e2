/*
 * Drives the first-play tutorial as a sequence of quest phases found among this object's children.
 * StartTutorial applies the setup tasks, counts the play in PlayerPrefs and starts either the
 * restored phase or the first one. Each phase runs as an instantiated copy that is saved at its
 * start, and its end event starts the next phase in the order of the phases array. After the last
 * phase it schedules the jump to the next day and starts the fame tutorial. FirstPlayTutorialSave
 * records the finished flag, the play count and the current phase id, and restarts from that phase
 * on load.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CS.Quests;
using System;

public class FirstPlayTutorial : MonoBehaviour {

    private static FirstPlayTutorial me;

    [SerializeField]
    [ReadOnly]
    private QuestPhase currentClass;

    private bool forceActive;
    private static bool blockShop;

    [SerializeField]
    private List<IFirstPlaySetupElement> tutorialSetupTasks;

    [HideInInspector]
    public QuestPhase[] phases;

    public bool FirstPlayFinished;

    [Header("Skip tutorial")]
    [SerializeField]
    private GameObject movables;

    [SerializeField]
    private List<int> basicRecipes;
    [SerializeField]
    private List<int> basicPerks;

    public FameTutorial fameTutorial;

    [HideInInspector]
    public int CurrentPlayCount = -1;

    /// <summary>
    /// Falls back to a scene search when the cached instance is missing or destroyed.
    /// </summary>
    public static FirstPlayTutorial Me {
        get {
            if (me == null) {
                me = FindObjectOfType<FirstPlayTutorial>();
            }

            return me;
        }
        set {
            me = value;
        }
    }

    public QuestPhase CurrentClass {
        get {
            return currentClass;
        }
        private set {
            currentClass = value;
        }
    }

    /// <summary>
    /// True while a phase runs or forceActive is set; it turns false once EndTutorial clears
    /// CurrentClass.
    /// </summary>
    public static bool Active {
        get {
            return Me != null && (Me.currentClass != null || Me.forceActive);
        }
    }

    public static bool BlockShop {
        get {
            // The stored flag matters only while the tutorial is active.
            return Active && blockShop;
        }
        set {
            blockShop = value;
        }
    }

    private void Awake() {
        me = this;
        // Includes inactive children; the array order is the phase order that NextPhase follows.
        phases = GetComponentsInChildren<QuestPhase>(true);
        tutorialSetupTasks = GetComponents<IFirstPlaySetupElement>().ToList();
    }

    void Update () {
		
	}

    [ContextMenu("Test it")]
    public void StartTutorial(bool fromSave=false) {
        if (FirstPlayFinished) {
            return;
        }

        foreach(IFirstPlaySetupElement task in tutorialSetupTasks) {
            // On load, only the tasks flagged ApplyAfterLoad run again.
            if (fromSave) {
                if (task.ApplyAfterLoad) {
                    task.Apply();
                }
            } else {
                task.Apply();
            }
        }

        // Only fresh starts count as a play. The count names the phase saves: the third play gives
        // FD_3_<phase id>.
        if (!fromSave) { 
            CurrentPlayCount = PlayerPrefs.GetInt("FirstDayPlayCount", 0);
            CurrentPlayCount++;

            PlayerPrefs.SetInt("FirstDayPlayCount", CurrentPlayCount);
        }

        // On load, AfterLoad has already set CurrentClass; otherwise the first phase starts.
        if (CurrentClass != null) {
            StartPhase(CurrentClass);
        } else {
            StartPhase(phases[0]);
        }
        QuestsPanel.Me.Show();
    }

    public QuestPhase GetPhase(int lessonId) {
        return phases.FirstOrDefault((x) => {
            return x.ID == lessonId;
        });
    }

    public QuestPhase NextPhase(int lessonId) {
        // Stops one short of the end, so the last phase, or an unknown id, yields null and ends
        // the tutorial.
        for (int i = 0; i < phases.Length - 1; i++) {
            if (phases[i].ID == lessonId) {
                return phases[i+1];
            }
        }
        return null;
    }

    public bool StartPhase(int lessonId) {
        return StartPhase(GetPhase(lessonId));
    }

    public bool StartPhase(QuestPhase c, int startTaskIndex = 0) {

        if (c != null) {
            // The phase runs as a copy, so GetPhase and NextPhase keep searching the originals,
            // not the running instance.
            QuestPhase inst = Instantiate(c);
            CurrentClass = inst;

            SavePhase(CurrentClass);

            return true;
        } else {
            return false;
        }
    }

    private void SavePhase(QuestPhase newClass) {

        // Movement stays off until the innermost callback of the routine chain turns it back on.
        KitchenInput.Me.PlayerMovementEnabled = false;

        LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(QuestsPanel.Me.HideRoutine(GUISavingInfo.Me.ShowRoutine(GUISavingInfo.Me.HideRoutine(QuestsPanel.Me.ShowRoutine(), () => {
            KitchenInput.Me.PlayerMovementEnabled = true;
        }), () => {
            // The save and the panel reset come before the phase begins, so a loaded save restarts
            // at the start of this phase. The end handler is attached after Begin.
            SaveLoadManager.Me.Save("FD_" + CurrentPlayCount + "_" + CurrentClass.ID, "/FD");
            SaveLoadManager.Me.QuickSave();
            QuestsPanel.Me.ResetPanel(CurrentClass.PhaseDescriptionID);

            newClass.Begin();
            newClass.OnPhaseEnd += OnPhaseFinished;
        })));
    }

    private void OnPhaseFinished(QuestPhase finished) {
        StartNextPhase(finished);
    }

    private void StartNextPhase(QuestPhase finished) {
        QuestPhase next = NextPhase(finished.ID);

        if (next == null) {
            EndTutorial();
        } else {
            StartPhase(next);
        }
    }

    private void EndTutorial() {
        Debug.Log("First play tutorial finished.");
        CurrentClass = null;
        FirstPlayFinished = true;
        // After a 3-second wait, moves the clock to cleaning, then to the next day phase, then
        // starts the next day.
        LanleTix.Singleton<CoroutineManager>.Me.StartWaitForSeconds(() => {
            TimeManager.Me.SkipToCleaning();
            TimeManager.Me.SkipToNextDayPhase();
            GameManager.Me.NextDay();
        }, 3);

        AchievementsManager.Me.ExecuteEvent(AchievementsManager.Action.FinishTutorial);
        fameTutorial.StartTutorial();
    }

    public void SkipTutorial() {
        QuestsPanel.Me.Hide();
        // Copied into a list, so the unlock loop runs over a fixed snapshot rather than a live
        // query over lockedRecipes.
        List<Recipe> lr = RecipesManager.Me.lockedRecipes.Where((x) => {
            return basicRecipes.Contains(x.ID);

        }).ToList();
        
        foreach (Recipe r in lr) {
            RecipesManager.Me.UnlockRecipe(r, false, false, false);
        }

        FirstPlayFinished = true;

        movables.SetActive(true);
    }

    public FirstPlayTutorialSave SaveYourself() {
        FirstPlayTutorialSave save = new FirstPlayTutorialSave();

        return save;
    }

    public class FirstPlayTutorialSave : ISaveable {
        public bool FirstPlayFinished;
        public int CurrentClassId = -1;

        public int CurrentPlayCount = -1;

        #region ISAVEABLE

        public bool BinaryData(out int id, out byte[] data) {
            id = int.MinValue;
            data = null;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data) {

        }

        public void BeforeSave() {
            FirstPlayFinished = FirstPlayTutorial.Me.FirstPlayFinished;
            CurrentPlayCount = FirstPlayTutorial.Me.CurrentPlayCount;
            // With no running phase, CurrentClassId stays -1, and AfterLoad then does not restart
            // the tutorial.
            if (FirstPlayTutorial.Me.CurrentClass != null) {
                CurrentClassId = FirstPlayTutorial.Me.CurrentClass.ID;
            }
        }

        public void AfterLoad() {
            FirstPlayTutorial.Me.FirstPlayFinished = FirstPlayFinished;
            FirstPlayTutorial.Me.CurrentPlayCount = CurrentPlayCount;

            if (!FirstPlayFinished && CurrentClassId >= 0) {
                // Uses the original phase from the array, and StartTutorial's StartPhase
                // instantiates a copy of it. An unknown id gives null, and the first phase starts
                // instead.
                FirstPlayTutorial.Me.CurrentClass = FirstPlayTutorial.Me.GetPhase(CurrentClassId);
                FirstPlayTutorial.Me.StartTutorial(true);
            }
        }

        #endregion // ISAVEABLE
    }
}
