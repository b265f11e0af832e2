/*
 * Runs the in-game pause menu: opening it pauses game time and switches to menu music, and closing
 * it unpauses and returns to radio music. On each open it shows or hides the configured buttons
 * for the current mode and links the visible ones for up and down navigation. The settings, save,
 * load and tutorial-phase screens hide this menu and get a callback that shows it again.
 * CloseWindow refuses while any of them is active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CS.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Per-button flags for the game modes in which the button is shown; OpenWindow combines them.
/// </summary>
[Serializable]
public class PauseMenuButtons
{
    public Button Button;
    public bool ActiveInGame;
    public bool ActiveInCookingSchool;
    public bool ActiveInFirstPlay;
}

public class GUIPauseMenu : GUIGenericWindow
{
    public enum Screens
    {
        None = -1,
        Main = 0,
        Audio = 1,
        OwnMusicRadio = 2,
        RadioInternetList = 3
    }

    [SerializeField]
    private GameObject mainPanel;

    [SerializeField]
    private GUISettings settings;
    public bool Blocked = false;
    [SerializeField] private bool _isAppQuiting = false;

    [SerializeField] private List<PauseMenuButtons> _buttons;
    
    private Screens previous;

    public override void OpenWindow()
    {
        if (Blocked || CheckoutStand.Me.DuringCheckout) return;
        
        if (FirstPlayTutorial.Active) QuestsPanel.Me.ForceHide();

        // If another window or ScreenGUI is active, the menu is not opened, yet button visibility
        // and navigation below are still updated.
        if (!AnyWindowActive && !ScreenGUI.Me.IsActive)
        {
            base.OpenWindow();
            GameManager.Me.PauseTime();
            OpenMain();
        }
        
        // SETING VISIBILITY OF BUTTONS BASE ON CURRENT GAME STATE

        for (int i = 0; i < _buttons.Count; i++)
        {
            var isCookingShcollActive = CookSchoolManager.Active;
            var isFirstPlayTutorialActive = FirstPlayTutorial.Active;
            // && binds tighter than ||, so a button shows if ActiveInGame is set, or if its
            // cooking school or first play flag matches an active mode. Example: ActiveInGame
            // false with ActiveInCookingSchool true shows only while cooking school is active.
            var activeOnState = isCookingShcollActive && _buttons[i].ActiveInCookingSchool 
                                || isFirstPlayTutorialActive && _buttons[i].ActiveInFirstPlay 
                                || _buttons[i].ActiveInGame;
            
            _buttons[i].Button.gameObject.SetActive(activeOnState);
        }
        

        // ADD NAVIGATION BETWEEN BUTTONS VISIBLE IN CURENT STATE

        for (int i = 0; i < _buttons.Count; i++)
        {
            // prev is the nearest earlier visible button and next the nearest later one. With A
            // visible, B hidden and C visible, A goes down to C and C goes up to A. When there is
            // none, the old link is kept.
            var prev = _buttons.TakeWhile(value => value != _buttons[i]).Reverse().SkipWhile(x => !x.Button.gameObject.activeSelf).FirstOrDefault();
            var next = _buttons.SkipWhile(value => value != _buttons[i]).Skip(1).SkipWhile(x => !x.Button.gameObject.activeSelf).FirstOrDefault();

            // Navigation is a struct, so the copy is edited and then assigned back.
            var navigation = _buttons[i].Button.navigation;
            if(prev != null) navigation.selectOnUp = prev.Button;
            if(next != null) navigation.selectOnDown = next.Button;

            _buttons[i].Button.navigation = navigation;
        }
    }

    private void Update()
    {
        // With a joystick, the selection is pulled back to selectOnOpen whenever it leaves this
        // menu.
        if (JoyfulInput.IsJoystickControl && !SelectedObjectIsAChildOf<GUIPauseMenu>())
        {
            GUIKitchen.Me.eventSystem.SetSelectedGameObject(selectOnOpen.gameObject);
        }

        if (JoyfulInput.GetButtonDown("RightClick", InputLibraryType.BOTH))
        {
            BackToGame();
        }
    }

    public void BackToGame()
    {
        CloseWindow();
        if (FirstPlayTutorial.Active) QuestsPanel.Me.ForceShow();
    }

    public override void CloseWindow()
    {
        // Closing is refused while settings, save-load or the tutorial phase loader is showing, so
        // game time is not unpaused under them.
        if (settings.IsActive || GUISaveLoad.Me.isActiveAndEnabled || GUILoadTutorialPhase.Me.isActiveAndEnabled)
            return;

        base.CloseWindow();
        GameManager.Me.UnpauseTime();
        ReturnToGameMusic();
    }

    public void BackToMenu()
    {
        // QuitToMenu runs even when CloseWindow returned early.
        CloseWindow();
        GUIKitchen.Me.QuitToMenu();
    }

    public void RestoreNotes()
    {
        GUITrickNote.ShowAll();
    }

    public void OpenMain()
    {
        HideAll();

        mainPanel.gameObject.SetActive(true);
        GUIKitchen.Me.eventSystem.SetSelectedGameObject(null);
        // With previous set to None, Back goes through Open(None) and closes the window.
        previous = Screens.None;
        EnableMenuMusic();
    }
    
    public void OpenSettings()
    {
        gameObject.SetActive(false);

        if (settings)
            settings.Show(() =>
            {
                gameObject.SetActive(true);
                LanleTix.Singleton<KitchenInput>.Me.SetCursor(false);
            });
    }

    public void OpenSave()
    {
        gameObject.SetActive(false);
        if (GUISaveLoad.Me)
            GUISaveLoad.Me.Show(false, () =>
            {
                gameObject.SetActive(true);
            });
    }
    
    public void OpenLoad()
    {
        gameObject.SetActive(false);

        // Besides the callback that shows the menu again, CloseWindow is passed to the load screen
        // as a second callback.
        if (GUISaveLoad.Me)
            GUISaveLoad.Me.Show(true, () =>
            {
                gameObject.SetActive(true);
            }, CloseWindow);
    }
    
    public void OpenLoadTutorial()
    {
        gameObject.SetActive(false);
        GUILoadTutorialPhase.Me.Show(() =>
        {
            gameObject.SetActive(true);
        }, CloseWindow);
    }

    public void Open(Screens s)
    {
        // OwnMusicRadio and RadioInternetList have no case here, so Open does nothing for them.
        switch (s)
        {
            case Screens.None:
                CloseWindow();
                break;

            case Screens.Main:
                OpenMain();
                break;

            case Screens.Audio:
                OpenSettings();
                break;
        }
    }

    public void HideAll()
    {
        mainPanel.gameObject.SetActive(false);
    }

    public void Back()
    {
        Open(previous);
    }

    public void EnableMenuMusic()
    {
        if (GameManager.DuringGame)
            MusicMenager.Me.ChangeMusicSource(global::MusicMenager.MusicMode.MainMenu, false, false);
    }

    public void ReturnToGameMusic()
    {
        // _isAppQuiting, set in OnApplicationQuit, stops the switch back to radio music while the
        // application shuts down.
        if(GameManager.DuringGame && !_isAppQuiting)
        {
            MusicMenager.Me.StopAllCoroutines();
            MusicMenager.Me.ChangeMusicSource(global::MusicMenager.MusicMode.Radio, false, false);
        }
        
    }

    void OnApplicationQuit() {
        _isAppQuiting = true;
    }
}
