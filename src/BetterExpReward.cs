/// <summary>
/// Shows its values as plain numbers. Experience per star comes from Constants at level 0;
/// otherwise it is the level's MainValues entry, truncated to int.
/// </summary>
public class BetterExpReward : BasicSkill
{
    #region Public methods

    public override string GetDescription(bool inScreenGUI)
    {
        return PrepareDescription(inScreenGUI, FloatToStringFormatOption.None);
    }

    public int GetExpPerStar()
    {
        if (UpgradeLevel == 0)
        {
            return Constants.Me.RecipesExperiencePerStar;
        }
        //WithLVL
        return (int)MainValues[UpgradeLevel];
    }

    #endregion Public methods
}
