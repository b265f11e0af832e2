/*
 * Every frame, bakes the skinned mesh's current pose into a new mesh and makes it the collider's
 * shape, so collisions follow the animation.
 */
using UnityEngine;
public class SkinnedMeshCollider : MonoBehaviour
{
    private SkinnedMeshRenderer smr;
    private MeshCollider mc;

    Mesh m;
    void Start()
    {
        smr = GetComponent<SkinnedMeshRenderer>();
        mc = GetComponent<MeshCollider>();
        if (mc == null)
            mc = gameObject.AddComponent<MeshCollider>();
    }

    void Update()
    {
        // Frees the previous frame's baked mesh before making the next one, so baked meshes do not
        // pile up.
        if (m != null)
            DestroyImmediate(m);
        m = new Mesh();
        smr.BakeMesh(m);
        mc.sharedMesh = m;
    }
}
