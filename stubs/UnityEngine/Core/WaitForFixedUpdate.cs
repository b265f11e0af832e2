// Stand-in for UnityEngine.WaitForFixedUpdate (Unity engine): resumes a coroutine after the next fixed step.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
