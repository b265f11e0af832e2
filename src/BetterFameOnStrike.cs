/// <summary>
/// Counts consecutive recipes ending with at least the minimal star count and resets on any lower
/// result. Once the streak reaches the configured minimum, the multiplier is 1 plus the current
/// level's MainValues entry.
/// </summary>
public class BetterFameOnStrike : BasicSkill
{
    #region Public fields

    public int StrikeCounter;

    #endregion Public fields

    #region Public methods

    public float GetMultipler()
    {
        float retValue = 1f;
        if (StrikeCounter >= Constants.Me.MinimalStrikeCounterForAddFame)
        {
            retValue += MainValues[UpgradeLevel];
        }

        return retValue;
    }

    public void ReportEndRecipe(int starCount)
    {
        if (Constants.Me.MinimalStarCountForStrike <= starCount)
        {
            StrikeCounter++;
        }
        else
        {
            StrikeCounter = 0;
        }
    }

    #endregion Public methods
}
