// Stand-in for XInputDotNetPure.PlayerIndex (XInputDotNet): which of the four pads.
namespace XInputDotNetPure
{
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }
}
