// Stand-in for UnityEngine.Assertions.AssertionException (Unity engine).
namespace UnityEngine.Assertions
{
    public class AssertionException : System.Exception
    {
        private readonly string m_UserMessage;

        public AssertionException(string message, string userMessage) : base(message)
        {
            m_UserMessage = userMessage;
        }

        public override string Message
        {
            // Unity puts the user message before the base message; this stub appends it after.
            get { return m_UserMessage != null ? base.Message + "\n" + m_UserMessage : base.Message; }
        }
    }
}
