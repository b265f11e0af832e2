/// <summary>
/// Multiplier is 1 minus the current level's MainValues entry.
/// </summary>
public class BetterLiquidPrices : BasicSkill
{
    #region Public methods

    public float GetMultipler()
    {
        return 1f - MainValues[UpgradeLevel];
    }

    #endregion Public methods
}
