/*
 * Runs cook-school lessons. StartLesson checks the ID against the filtered classes, stores it in
 * lessonToLoad and has GameManager load the tutorial or sandbox kitchen. The load callback then
 * instantiates a copy of the matching class, makes it CurrentClass and begins it. When the copy
 * raises OnFinished, the manager reports the achievement, waits for open windows to close, clears
 * CurrentClass and returns to the main menu. It also appends or strips an outline material on
 * renderers, using a set so the outline is appended once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CookSchoolManager : MonoBehaviour
{
    private static CookSchoolManager me;
    /// <summary>
    /// Finds the scene instance again when the cached one is missing or destroyed, since Unity's
    /// bool check treats a destroyed object as false.
    /// </summary>
    public static CookSchoolManager Me
    {
        get
        {
            if (!me)
            {
                me = FindObjectOfType<CookSchoolManager>();
            }
            return me;
        }
        set
        {
            me = value;
        }
    }

    [SerializeField, ReadOnly]
    private CookSchoolClass currentClass;
    public CookSchoolClass CurrentClass
    {
        get { return currentClass; }
        private set { currentClass = value; }
    }

    /// <summary>
    /// True only when a manager exists and it holds a live CurrentClass.
    /// </summary>
    public static bool Active
    {
        get
        {
            return Me && Me.currentClass;
        }
    }
    
    private int lessonToLoad;
    
    [HideInInspector]
    public CookSchoolClass[] classes;

    [SerializeField]
    private Material highlightOutline;
    
    public int[] ShowClassesWithID;
    
    private HashSet<MeshRenderer> highlighted = new HashSet<MeshRenderer>();

    private void Start()
    {
        // Keeps only child classes whose id is listed in ShowClassesWithID, inactive ones
        // included, until ContinueStartingLessonAfterLoad replaces the array.
        this.classes = GetComponentsInChildren<CookSchoolClass>(true).Where(x => ShowClassesWithID.Contains(x.id)).ToArray();
    }

    /// <summary>
    /// Returns the first class in the current array with this id, or null.
    /// </summary>
    public CookSchoolClass GetClass(int lessonId)
    {
        for (int i = 0; i < classes.Length; i++)
        {
            var lesson = classes[i];
            if (lesson.id == lessonId)
            {
                return lesson;
            }
        }
        return null;
    }

    public bool StartLesson(int lessonId)
    {
        if (GetClass(lessonId))
        {
            lessonToLoad = lessonId; //zapisujemy klase do starującej po loadzie do zmiennej globalnej bo nie możemy przekazać jej jako parametr do funkcji Action
            // IDs below 100 load the tutorial kitchen and the rest the sandbox: 12 goes to
            // StartTutorial, 105 to StartSandbox.
            if (lessonId < 100)
            {
                LanleTix.Singleton<GameManager>.Me.StartTutorial(delegate //Action na zakończenie ładowania kuchni, wykonuje się po skończeniu ładowania kuchni i startu gry
                {
                    ContinueStartingLessonAfterLoad();

                    FpsCamera.Me.SetCameraActive(true);
                });
            }
            else
            {
                LanleTix.Singleton<GameManager>.Me.StartSandbox(delegate //Action na zakończenie ładowania kuchni, wykonuje się po skończeniu ładowania kuchni i startu gry
                {
                    ContinueStartingLessonAfterLoad();

                    FpsCamera.Me.SetCameraActive(true);
                });
            }
            // True means only that loading was requested; the lesson begins later, in the
            // callback.
            return true;
        }
        return false;
    }

    private void ContinueStartingLessonAfterLoad()
    {
        // Rescans every child class without the ShowClassesWithID filter, so the ID is matched
        // against all of them.
        Me.classes = Me.GetComponentsInChildren<CookSchoolClass>(true);
        for (int i = 0; i < Me.classes.Length; i++)
        {
            var lesson = Me.classes[i];
            if (lesson.id == lessonToLoad) //sprawdzamy, która klasa powinna zostać załadowana z dostępnych tutoriali
            {
                var newcookschoolClass = UnityEngine.Object.Instantiate(lesson); //trzeba utworzyć zawsze, aby nie nadpisywało się w skrypcie klasy, która zostanie ponownie użyta w procesie gry

                Me.CurrentClass = newcookschoolClass;

                // OnStart is subscribed before Begin(0) so the analytics handler is in place when
                // the lesson begins; OnFinished handlers are added after it.
                newcookschoolClass.OnStart += LanleTix.Singleton<AnalyticsManager>.Me.OnStartCookSchool;

                newcookschoolClass.Begin(0);
                newcookschoolClass.OnFinished += Me.OnClassFinished;
                newcookschoolClass.OnFinished += LanleTix.Singleton<AnalyticsManager>.Me.OnFinishedCookSchool;

                break;
            }
        }

        Debug.Log("Lesson will finalize loading now: " + Me.CurrentClass.id);
    }


    /// <summary>
    /// Reports whether the current class has a challange; it logs but starts nothing.
    /// </summary>
    public bool StartChallange()
    {
        if (CurrentClass!=null && CurrentClass.challange != null)
        {
            Debug.Log("Challange started");
            return true;
        }
        return false;
    }

    private void OnClassFinished(CookSchoolClass finished)
    {
        Debug.Log("<size=24><b>CLASS FINISHED IN MANAGER</b></size>");
        LanleTix.Singleton<AchievementsManager>.Me.ExecuteEvent(AchievementsManager.Action.CookSchool, finished);//zliczamy zakończenie tutoriala w AchivemnetsManager
        // The coroutine runs on the finished class copy, so its life is tied to that object, not
        // to the manager.
        CurrentClass.StartCoroutine(CloseAfterTime());
    }

    private IEnumerator CloseAfterTime()
    {
        // Waits 1.5 s, then polls about every half second plus a frame until no generic window is
        // open.
        yield return new WaitForSeconds(1.5f);
        do
        {
            yield return null;
            yield return new WaitForSeconds(0.5f);
        }
        while (GUIGenericWindow.AnyWindowActive);
        // Clearing CurrentClass makes Active false before the main menu loads.
        this.CurrentClass = null;

        if (LanleTix.Singleton<GameManager>.Me)
        {
            LanleTix.Singleton<GameManager>.Me.OpenMainMenu(delegate //Action na zakończenie ładowania MenuState, otwiera ono kuchnię traningową (cook school)
            {
                MainMenu.Me.CookSchool();

                FpsCamera.Me.SetCameraActive(false);
            });
        }
        else
        {
            Debug.Log("NO GAME MANAGER");
        }
    }

    public void SetHighlightOnRenderers(MeshRenderer[] renderers, bool highlight)
    {
        if (highlight)
        {
            foreach (var ren in renderers)
            {
                // The set keeps the outline from being appended twice to the same renderer.
                if (!highlighted.Contains(ren))
                {
                    var materialsList = ren.sharedMaterials.ToList();
                    materialsList.Add(highlightOutline);
                    ren.sharedMaterials = materialsList.ToArray();

                    highlighted.Add(ren);
                }
            }
        }
        else
        {
            foreach (var ren in renderers)
            {
                var materialsList = ren.sharedMaterials.ToList();
                // Strips every copy of the outline material, even from renderers the set never
                // tracked.
                materialsList.RemoveAll(x=>x == highlightOutline);
                ren.sharedMaterials = materialsList.ToArray();

                if (highlighted.Contains(ren))
                {
                    highlighted.Remove(ren);
                }
            }
        }
    }

    public void RemoveAllHighlights()
    {
        // Forgets tracked renderers without editing their material lists; hiding outlines is left
        // to each Clickable's ShowOutline.
        highlighted.Clear();
        foreach (Clickable clickable in FindObjectsOfType<Clickable>())
        {
            clickable.ShowOutline(false, false);
        }
    }
}
