// Stand-in for UnityEngine.UnityException (Unity engine): an error raised by the engine.
using System;

namespace UnityEngine
{
    public class UnityException : SystemException
    {
        public UnityException() { }

        public UnityException(string message) : base(message) { }
    }
}
