/*
 * Sandbox window that switches between a list of all recipes and the details of one. A right click
 * in the details returns to the list when the player has the ability. The window cannot be hidden
 * while the details are open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUISandbox : ScreenGUIWindowBase
{
    [SerializeField]
    private ScreenGUISandboxRecipeStarter listView;
    [SerializeField]
    private ScreenGUISandboxDetailsView detailsView;

    public override bool CanHide
    {
        get
        {
            return !detailsView.gameObject.activeInHierarchy;
        }
    }

    public override void Show()
    {
        base.Show();
        detailsView.Hide();
        listView.Show();
    }

    public void ShowList()
    {
        detailsView.Hide();
        listView.Show();
    }

    public void ShowDetails(Recipe recipe)
    {
        detailsView.Show(recipe);
        listView.Hide();
    }

    private void Update()
    {
        if (JoyfulInput.GetButtonDown("RightClick") && Player.Me.HasAbilityForSchool(PlayerActionAbility.RightClickNotebook) && detailsView.gameObject.activeSelf)
        {
            ShowList();
        }
    }
}
