/// <summary>
/// Multiplier is 1 minus the current level's MainValues entry.
/// </summary>
public class FasterRepairs : BasicSkill
{
    #region Public methods

    public float GetMultipler()
    {
        return 1.0f - MainValues[UpgradeLevel];
    }

    #endregion Public methods
}
