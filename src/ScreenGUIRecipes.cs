/*
 * Recipe notebook window. It swaps between the recipe list and the details wrapper, lets a right
 * click leave the details, and copies the player's cooking points and fame into texts and fill
 * masks when they change. Me is a singleton that Awake sets, or that is looked up on first access.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ScreenGUIRecipes : ScreenGUIWindowBase
{
    private static ScreenGUIRecipes me;
    public static ScreenGUIRecipes Me
    {
        get
        {
            if (me == null)
            {
                // FindObjectsOfTypeAll also returns inactive objects, so Me resolves even before
                // this window's Awake has run.
                me = Resources.FindObjectsOfTypeAll<ScreenGUIRecipes>().FirstOrDefault();
            }
            return me;
        }
    }

    [SerializeField]
    private ScreenGUIRecipesList list;
    public ScreenGUIRecipesList List
    {
        get { return list; }
    }

    [SerializeField]
    private ScreenGUIRecipeInfoWrapper recipeInfo;

    [SerializeField]
    private Text pointsText;
    [SerializeField]
    private Text fameText;
    [SerializeField]
    private Image fameStarsMask;
    [SerializeField]
    private Image fameFillMask;

    /// <summary>
    /// Both start at -1 so the first Update that sees any other value writes the texts.
    /// </summary>
    private int currentPoints = -1;
    private int currentFame = -1;

    public override bool CanHide
    {
        get
        {
            // The window cannot be hidden while the details are open.
            return !recipeInfo.gameObject.activeInHierarchy;
        }
    }

    public override void Show()
    {
        base.Show();
        recipeInfo.Hide();
        // Opening the window always starts on the owned-recipes tab with the details closed.
        list.ShowRecipes(false);
    }

    private void Awake()
    {
        me = this;
    }

    protected void Update()
    {
        if (JoyfulInput.GetButtonDown("RightClick") && Player.Me.HasAbilityForSchool(PlayerActionAbility.RightClickNotebook) && recipeInfo.IsActive)
        {
            BackFromDetails();
        }

        if (PlayerStats.Me.cookingPoints != currentPoints)
        {
            currentPoints = PlayerStats.Me.cookingPoints;
            pointsText.text = currentPoints.ToString();
        }

        if (PlayerStats.Me.fame != currentFame)
        {
            currentFame = PlayerStats.Me.fame;
            fameText.text = currentFame.ToString();
            // Each fame level fills a fifth of the stars mask; e.g. level 3 gives 0.6.
            fameStarsMask.fillAmount = PlayerStats.Me.fameLevel * 0.2f;
            fameFillMask.fillAmount = PlayerStats.Me.GetNextFameLevelProgress();
        }
    }

    public void BackFromDetails()
    {
        recipeInfo.Hide();
        list.ShowRecipes();
    }

    public void ShowRecipeInfo(Recipe r, bool showUpgraded)
    {
        list.Hide();
        recipeInfo.Show(r, showUpgraded);
    }
}
