// Stand-in for UnityEngine.MeshRenderer (Unity engine): draws the MeshFilter's mesh; held values.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
