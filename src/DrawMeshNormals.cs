/*
 * Draws every mesh vertex normal as a red debug line while the object is selected in the editor.
 * It prefers the first skinned mesh in its children, and otherwise uses the first mesh filter.
 */
using UnityEngine;

public class DrawMeshNormals : MonoBehaviour
{
    SkinnedMeshRenderer skmr;
    MeshFilter r;

    //The normal debug lines are solid while selected by red.
    public float lineLengthMultiplier = 1.0f;  //Length multiplier
    void OnDrawGizmosSelected()
    {
        Vector3[] vertices = null;
        Vector3[] normals = null;
        Transform trans = null;
        // The lookup runs only while both references are null, so once either is found it is
        // cached for later gizmo calls.
        if (r == null && skmr == null)
        {
            skmr = GetComponentInChildren<SkinnedMeshRenderer>();
            r = GetComponentInChildren<MeshFilter>();
        }

        if(skmr != null)
        {
            vertices = skmr.sharedMesh.vertices;
            normals = skmr.sharedMesh.normals;
            trans = skmr.transform;
        }
        else if(r != null)
        {
            vertices = r.sharedMesh.vertices;
            normals = r.sharedMesh.normals;
            trans = r.transform;
        }


        // Nothing is drawn unless the vertex and normal arrays match one to one.
        if (vertices != null && normals != null && vertices.Length == normals.Length)
        {

            for (int i = 0; i < vertices.Length; i++)
            {
                Vector3 v = vertices[i];
                if(trans != null)
                {
                    v = trans.TransformPoint(v);
                }
                // Line length is the normal's length times the multiplier, so a unit normal with a
                // multiplier of 2 gives a 2 unit line.
                Debug.DrawLine(v, v + normals[i] * lineLengthMultiplier, Color.red);//normal

            }

        }

    }
}
