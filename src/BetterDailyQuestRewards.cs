/// <summary>
/// Returns 1 plus the current level's MainValues entry as a multiplier.
/// </summary>
public class BetterDailyQuestRewards : BasicSkill
{
    #region Public methods

    public float GetMultipler()
    {
        return 1 + MainValues[UpgradeLevel];
    }

    #endregion Public methods
}
