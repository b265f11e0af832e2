
/// <summary>
/// Base for event actions. It keeps the IsFinished, initialized, needsRecipe and grantExperience
/// flags and an optional assigned recipe. The default Initialize only marks the action initialized,
/// and the default Update calls EndAction once the action is initialized and not yet finished.
/// SetRecipe(Recipe) updates the recipe in the existing RecipeStart, or wraps it in a new one with
/// time 0. SetRecipe(RecipeStart) replaces the assigned recipe, and SetData ignores its input.
/// </summary>
public abstract class BaseCsimEventAction : ICsimEvent
{
    public string Name;
    public bool IsFinished = false;
    public bool initialized = false;
    public bool needsRecipe = false;

    protected RecipesManager.RecipeStart assignedRecipe;
    public bool grantExperience = false;
    
    public virtual void EndAction()
    {
        IsFinished = true;
    }

    public virtual void Initialize(CsimEventAction cEvent)
    {
        initialized = true;
    }

    public virtual void Update(float pTime)
    {
        if (initialized)
        {
            if (!IsFinished)
            {
                EndAction();
            }
        }
    }
    
    public virtual void SetRecipe(Recipe r)
    {
        if (assignedRecipe != null)
            assignedRecipe.recipe = r;
        else
            assignedRecipe = new RecipesManager.RecipeStart(r, 0f);
    }
    
    public virtual void SetRecipe(RecipesManager.RecipeStart r)
    {
        assignedRecipe = r;
    }

    public virtual RecipesManager.RecipeStart GetRecipe()
    {
        return assignedRecipe;
    }

    public virtual void SetData(object[] pars)
    {
    }
}
