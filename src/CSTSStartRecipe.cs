/// <summary>
/// Starts recipe recipeId, then sets RecipesManager.active, which re-enables recipe updates even
/// after CSTSRecipesLock has turned them off.
/// </summary>
public class CSTSStartRecipe : UnityEngine.MonoBehaviour, ICookSchoolTaskSetupElement
{
    public int recipeId;
    
    public void Apply()
    {
        LanleTix.Singleton<RecipesManager>.Me.StartRecipe(recipeId);
        LanleTix.Singleton<RecipesManager>.Me.active = true;
    }
}
