/*
 * User information that reports no user: the lifecycle methods do nothing and both getters return
 * an empty string.
 */
using TelteVel.Interface;

namespace TelteVel.Implementations.Null
{
    internal class NullUserInformation : IUserInformationInterface
    {
        public void Initialize()
        {
        }

        public void Shutdown()
        {
        }

        public void FixedUpdate()
        {
        }

        public string GetUserId()
        {
            return string.Empty;
        }

        public string GetUserName()
        {
            return string.Empty;
        }
    }
}
