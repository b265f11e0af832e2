// Stand-in for UnityEngine.MissingReferenceException (Unity engine): use of an object that was destroyed.
using System;

namespace UnityEngine
{
    public class MissingReferenceException : SystemException
    {
        public MissingReferenceException() { }
    }
}
