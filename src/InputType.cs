/// <summary>
/// Input that starts or ends a context strategy; ContextStrategies.Input holds the number and the
/// name is the button asked for. DOWN (0) is the default, LBM (1) the left mouse button, LeftClick (4)
/// the click that switches to a step (a knife stroke).
/// </summary>
public enum InputType
{
    DOWN,
    LBM,
    RBM,
    RTM,
    LeftClick
}
