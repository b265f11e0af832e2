/// <summary>
/// Multiplier is 1 plus MainValues at the current upgrade level.
/// </summary>
public class BetterTips : BasicSkill
{
    #region Public methods

    public float GetMultipler()
    {
        return 1f + MainValues[UpgradeLevel];
    }

    #endregion Public methods
}
