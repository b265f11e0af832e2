/*
 * Runs a game event as an ordered chain of actions. Update ticks each action in list order and
 * stops at the first one that is not finished, so a later action gets no Update until every action
 * before it has finished. SetRecipe and GetRecipe pass a recipe only to or from the actions that
 * set needsRecipe.
 */
using System.Collections.Generic;
using System.Linq;

public class BaseCsimEvent
{
    public int ID;
    public List<BaseCsimEventAction> actions;
    private int _currentActionID = 0;
    public bool isCompleted = false;
    public float delayTime = 0;
    public int eventPriority = 0;


    public BaseCsimEvent()
    {
        actions = new List<BaseCsimEventAction>();
    }

    public bool RequiresRecipe => actions.Any(p => p.needsRecipe);

    public bool ShouldGrantExperience => actions.Any(p => p.grantExperience == true);

    public void Update( float pTime)
    {
        var status = true;

        // Finished actions ahead of the first unfinished one still receive Update on every tick.
        for (var index = 0; index < actions.Count; index++)
        {
            var t = actions[index];
            
            t.Update(pTime);
            
            if (!t.IsFinished)
            {
                status = false;
                break;
            }
        }

        // With an empty action list the loop never runs, so the event counts as completed on its
        // first Update.
        isCompleted = status;
    }

    public void SetRecipe(Recipe r)
    {
        actions.ForEach(d =>
        {
            if (d.needsRecipe)
            {
                d.SetRecipe(r);
            }
        });
    }
    
    public void SetRecipe(RecipesManager.RecipeStart r)
    {
        actions.ForEach(d =>
        {
            if (d.needsRecipe)
            {
                d.SetRecipe(r);
            }
        });
    }

    public RecipesManager.RecipeStart GetRecipe()
    {
        // This returns the recipe of the first recipe-needing action that holds one, or null if no
        // action does.
        var ac = actions.FirstOrDefault(d => d.needsRecipe && d.GetRecipe() != null);
        var rec = ac != null ? ac.GetRecipe() : null;
        return rec;
    }
}
