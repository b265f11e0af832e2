/// <summary>
/// Unlocks one recipe, given directly or fetched by ID from RecipesManager. After either
/// parameterized constructor, the first Update calls EndAction, which unlocks the recipe and marks
/// the action finished.
/// </summary>
public class UnlockRecipe : BaseCsimEventAction
{
	Recipe recipe;
	public UnlockRecipe(){}


    public UnlockRecipe(int givenID)
	{
       recipe =  LanleTix.Singleton<RecipesManager>.Me.GetRecipeTemplate(givenID);
        initialized = true;
	}
    public UnlockRecipe(Recipe givenID)
    {
        recipe = givenID;
        initialized = true;
    }

    public override void EndAction() {
        LanleTix.Singleton<RecipesManager>.Me.UnlockRecipe(recipe, false, true, true);
        IsFinished = true;
    }
    public override void Update(float pTime)
	{
		if (initialized){
			EndAction();
		}
	}
}
