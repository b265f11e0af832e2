/*
 * Shows a first-play choice window once no other window is active, pausing game time while it is
 * open and unpausing on close. Joystick AltClick starts the tutorial. Cancel or RightClick skips
 * the tutorial and advances to the next day.
 */
using System.Collections;
using LanleTix;

public class FirstPlayChoice : GUIGenericWindow
{
	// Update is called once per frame
	void Update () {
	    bool altClick = JoyfulInput.GetButtonDown("AltClick", InputLibraryType.JOYSTICK);
	    bool cancel = JoyfulInput.GetButtonDown("Cancel", InputLibraryType.JOYSTICK);
        bool rightClick = JoyfulInput.GetButtonDown("RightClick", InputLibraryType.JOYSTICK);

        if (altClick)
	    {
	        StartTutorial();
	    }
        else if (cancel || rightClick)
	    {
	        ResumeToNormalGame();
	    }
	}

    public override void OpenWindow()
    {
        // The wait runs as a coroutine on the CoroutineManager singleton, so opening is delayed
        // until AnyWindowActive turns false.
        LanleTix.Singleton<CoroutineManager>.Me.StartCoroutine(OpenWhenPossible());
    }

    private IEnumerator OpenWhenPossible()
    {
        //wait for other popups to finish
        while (AnyWindowActive)
        {
            yield return null;
        }

        base.OpenWindow();
        Singleton<GameManager>.Me.PauseTime();
        // Clearing the selection keeps the choice from acting on a stale UI selection.
        GUIKitchen.Me.eventSystem.SetSelectedGameObject(null);
    }
    
    public override void CloseWindow()
    {
        base.CloseWindow();
        Singleton<GameManager>.Me.UnpauseTime();
    }

    public void ResumeToNormalGame()
    {
        // Closing first unpauses time before the tutorial is skipped and the day advances.
        CloseWindow();

        FirstPlayTutorial.Me.SkipTutorial();

        Singleton<EventsManager>.Me.NextDay();
        GUITrickNote.NextDay();
        GUITrickNote.ShowAll();
    }

    public void StartTutorial()
    {
        CloseWindow();
        FirstPlayTutorial.Me.StartTutorial(false);
    }
}
