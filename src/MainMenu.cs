using LanleTix;
using UnityEngine;

/// <summary>
/// The main menu canvas: New game and the cook school. It shows whenever the game returns to the
/// menu and goes once a game is shown. The kitchen checks whether it is showing, and the cook
/// school returns to its lesson picker when a lesson ends.
/// </summary>
public class MainMenu : Singleton<MainMenu>
{
    [SerializeField]
    private GUICookSchoolChoice cookSchoolChoice;

    /// <summary>
    /// The menu's root object; active while the menu is shown.
    /// </summary>
    public static GameObject GameObject
    {
        get { return Me != null ? Me.gameObject : null; }
    }

    private void Start()
    {
        // A career, a lesson or the sandbox shown: the menu goes.
        GameManager.Me.OnLoadSceneComplete += () => gameObject.SetActive(false);
    }

    /// <summary>
    /// A scene loaded while no game runs is the return to the menu (the pause menu's Back to menu,
    /// the end of a career, a lesson's end).
    /// </summary>
    protected override void ReInit()
    {
        if (!GameManager.DuringGame)
        {
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Starts a career from fame level 0.
    /// </summary>
    public void NewGame()
    {
        GameManager.Me.NewGame(0);
    }

    /// <summary>
    /// Opens the cook school lesson picker over the menu.
    /// </summary>
    public void CookSchool()
    {
        gameObject.SetActive(true);
        if (cookSchoolChoice != null)
        {
            cookSchoolChoice.Show();
        }
    }
}
