/// <summary>
/// Returns 1 at level 0 and otherwise 1 divided by the level's MainValues entry, so 4 gives 0.25.
/// Descriptions use the multiplication format.
/// </summary>
public class SlowerGettingCold : BasicSkill
{
    #region Public methods

    public float GetMultipler()
    {
        if (UpgradeLevel == 0)
        {
            return 1f;
        }
        return 1f / MainValues[UpgradeLevel];
    }

    public override string GetDescription(bool inScreenGUI)
    {
        return PrepareDescription(inScreenGUI, FloatToStringFormatOption.Multiplication);
    }

    #endregion Public methods
}
