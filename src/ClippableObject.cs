/*
 * Gives the renderer its own material built from the clipping shader in Awake. Every frame while
 * all three plane transforms are assigned, it pushes each plane's position and up-axis normal into
 * that material's shader properties.
 */
using UnityEngine;
[RequireComponent(typeof(Renderer))]
public class ClippableObject : MonoBehaviour {

    public Transform firstPlane;
    public Transform secondPlane;
    public Transform thirdPlane;

    private Material mat;

    void Awake()
    {
        mat = new Material(Shader.Find("Custom/ClippableObjectShader"));
        GetComponent<Renderer>().material = mat;
    }

    public void Update()
    {
        if(mat != null && firstPlane != null && secondPlane != null && thirdPlane!=null)
        {
           
            mat.SetVector("_planePos", firstPlane.position);
            // The plane's local up axis, rotated into world space, serves as its normal.
            mat.SetVector("_planeNorm", firstPlane.rotation * Vector3.up);

            mat.SetVector("_planePos2", secondPlane.position);
            mat.SetVector("_planeNorm2", secondPlane.rotation * Vector3.up);

            mat.SetVector("_planePos3", thirdPlane.position);
            mat.SetVector("_planeNorm3", thirdPlane.rotation * Vector3.up);
        }
    }
}
