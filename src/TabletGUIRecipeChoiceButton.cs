/*
 * Single recipe button used by both tablet recipe lists. SetData binds the recipe, sets the
 * localized name key and picture, and hides the ribbon in sandbox mode. Each frame shows the
 * remaining time. Whenever the whole-number remaining time changes, the ribbon sprite is picked
 * from the fraction of estimated time left.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabletGUIRecipeChoiceButton : MonoBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Image ribbon;

    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text timerText;

    private Recipe recipe;

    public System.Action Action;

    /// <summary>
    /// Must hold at least four sprites, from most time left (index 0) to none left (index 3).
    /// </summary>
    public Sprite[] spritesToUse;
    public void SetData(Recipe r)
    {
        recipe = r;
        // The cast means nameText is expected to be an AutoLocalizedText. For a recipe with ID 7,
        // the key becomes "recipe_7".
        var localized = nameText as AutoLocalizedText;
        localized.StringID = "recipe_" + r.ID;
        localized.Reload(string.Empty);

        if (r.image)
        {
            image.sprite = r.image;
            image.enabled = true;
        }
        else
        {
            image.enabled = false;
        }

        if (SandboxManager.Me.IsSandBox)
        {
            ribbon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Starts at int.MaxValue and -1 so the first Update recomputes the ribbon and the first ribbon
    /// type always assigns a sprite.
    /// </summary>
    int lastTime = int.MaxValue;
    int lastRibbonType = -1;
    /// <summary>
    /// Bands of remaining fraction: above 0.5 gives type 3, above 0.2 gives 2, above 0 gives 1,
    /// otherwise 0. Example: estimatedTime 100 and currentTime 70 give 0.3, so type 2 and
    /// spritesToUse[1].
    /// </summary>
    void UpdateRibbon(float value)
    {
        int type = 0;

        if (value > 0.5f)
        {
            type = 3;
        }
        else if (value > 0.2f)
        {
            type = 2;
        }
        else if (value > 0f)
        {
            type = 1;
        }
        else
        {
            type = 0;
        }
        // The sprite is only reassigned when the band changes.
        if (type != lastRibbonType)
        {
            switch (type)
            {
                case 3:
                    ribbon.sprite = spritesToUse[0];
                    break;

                case 2:
                    ribbon.sprite = spritesToUse[1];
                    break;

                case 1:
                    ribbon.sprite = spritesToUse[2];
                    break;

                case 0:
                    ribbon.sprite = spritesToUse[3];
                    break;
            }
            lastRibbonType = type;
        }
    }

    public void Click()
    {
        // The action fires only while the recipe has no finalContainer, so a recipe already
        // assigned to a container ignores clicks.
        if (recipe.finalContainer == null)
            if (Action != null) Action();
    }

    private void Update()
    {
        timerText.text = Recipe.TimeToMinuteString(recipe.RemainingTime);
        float value = (recipe.estimatedTime - recipe.currentTime) / recipe.estimatedTime;

        // The ribbon is recomputed once per whole unit of RemainingTime rather than every frame.
        var currTime = (int)recipe.RemainingTime;
        if (currTime != lastTime)
        {
            UpdateRibbon(value);
            lastTime = currTime;
        }
    }

}
