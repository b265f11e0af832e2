// Stand-in for UnityEngine.SerializeField (Unity engine): marks a private field as serialized (copied by Instantiate, read from prefab JSON, used by JsonUtility).
using System;

namespace UnityEngine
{
    public sealed class SerializeField : Attribute
    {
    }
}
