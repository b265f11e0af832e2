namespace TelteVel.Interface
{
    /// <summary>
    /// Identity of the signed-in platform user.
    /// </summary>
    public interface IUserInformationInterface : IGamingPlatformSystem
    {
        string GetUserId();

        string GetUserName();
    }
}
