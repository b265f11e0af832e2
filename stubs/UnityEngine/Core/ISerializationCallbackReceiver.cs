// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): hooks JsonUtility (and prefab loading, cloning) call around (de)serialization.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
