using LanleTix;
using UnityEngine;

/// <summary>
/// The main menu canvas. The kitchen checks whether it is showing, and the cook school returns to
/// its lesson picker when a lesson ends.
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
