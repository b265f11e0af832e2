using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[RequireComponent(typeof(MeshFilter))]
public class SaveMeshToAsset : MonoBehaviour
{
    public string path;
    public string fileName;
}
