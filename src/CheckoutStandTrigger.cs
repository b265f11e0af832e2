/// <summary>
/// Clicking this object runs the base click handling, then starts CheckoutStand's launch.
/// </summary>
public class CheckoutStandTrigger : Clickable
{
    public override void OnLeftClick()
    {
        base.OnLeftClick();
        CheckoutStand.Me.BeginLaunch();
    }
}
