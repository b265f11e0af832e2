/// <summary>
/// Stand that sharpens knives: a knife put on it is switched on by it, and a knife it switches
/// off is used up (see KnifeBetter.Deactivate).
/// </summary>
public class WhetstoneStand : WorkStand
{
    /// <summary>
    /// A knife taken back from the stone is not switched off: it leaves whole, in the hand.
    /// </summary>
    public override void UnregisterTool(Tool tool)
    {
    }
}
