// Stand-in for UnityEngine.SerializeReference (Unity engine): marks a field serialized by reference (polymorphic).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeReference : Attribute
    {
    }
}
