/*
 * Detects contact around a mesh by casting very short rays from each triangle's centre, outward
 * along its face normal and inward against it. When no mesh is assigned, it is taken from a child
 * MeshCollider. On its periodic checks it recomputes triangle centres and normals in world space
 * through the Parent transform. It then sets OutsideCollision and Target when an outward ray hits,
 * and InsideCollision when an inward ray hits. Colliders on the IngredientAreaTrigger layer are
 * ignored.
 */
using UnityEngine;

public class HologramTriggerDetector : MonoBehaviour
{
    public bool InsideCollision;
    public bool OutsideCollision;
    Vector3[] faceMidPoints;
    Vector3[] faceNormals;
    public Mesh mesh;
    public bool GetMeshViaProductPart;
    MeshCollider mc;
    public Transform Parent;
    RaycastHit rch;
    public GameObject Target;
    /// <summary>
    /// FixedUpdate skips the first 5 steps. After each check it resets to 10, so later checks run
    /// on every 11th physics step.
    /// </summary>
    private int FrameBlocker=5;

    void Start()
    {
        Recalculate();
    }
    [ContextMenu("Recalculate")]
    public void Recalculate()
    {

        if (mesh == null)
        {
            // In this branch Parent is the collider's own transform, so that object's offset,
            // rotation and scale shape the world positions. Otherwise this object's transform is
            // used.
            if (GetMeshViaProductPart)
            {
                mc = GetComponentInChildren<MeshCollider>();
                Parent = mc.gameObject.transform;
                mesh = mc.sharedMesh;
            }
            else
            {
                Parent = transform;
                mesh = GetComponentInChildren<MeshCollider>().sharedMesh;
            }
        }
        // There is one entry per triangle; for example, 36 indices give 12 faces. These
        // local-space values are replaced with world-space ones on each check.
        faceMidPoints = new Vector3[mesh.triangles.Length / 3];
        faceNormals = new Vector3[mesh.triangles.Length / 3];
        for (int i = 0; i < mesh.triangles.Length; i += 3)
        {
            faceMidPoints[i / 3] = (mesh.vertices[mesh.triangles[i]] + mesh.vertices[mesh.triangles[i + 1]] + mesh.vertices[mesh.triangles[i + 2]]) / 3;
            faceNormals[i / 3] = (mesh.normals[mesh.triangles[i]] + mesh.normals[mesh.triangles[i + 1]] + mesh.normals[mesh.triangles[i + 2]]) / 3;
        }
    }

    private void FixedUpdate()
    {
        if (FrameBlocker > 0)
        {
            FrameBlocker--;
            return;
        }
        OutsideCollision = false;
        InsideCollision = false;
        for (int i = 0; i < mesh.triangles.Length; i += 3)
        {
            faceMidPoints[i / 3] = (GetVertexWorldPosition(mesh.vertices[mesh.triangles[i]], Parent) + GetVertexWorldPosition(mesh.vertices[mesh.triangles[i + 1]], Parent) + GetVertexWorldPosition(mesh.vertices[mesh.triangles[i + 2]], Parent)) / 3;
            // The cross product of two edges gives a normal whose side follows the triangle's
            // winding order. It is left unnormalised, at twice the triangle's area in length,
            // until the raycast.
            faceNormals[i / 3] = Vector3.Cross(GetVertexWorldPosition(mesh.vertices[mesh.triangles[i + 1]], Parent) - GetVertexWorldPosition(mesh.vertices[mesh.triangles[i]], Parent), GetVertexWorldPosition(mesh.vertices[mesh.triangles[i + 2]], Parent) - GetVertexWorldPosition(mesh.vertices[mesh.triangles[i]], Parent));
        }
        for (int i = 0; i < faceMidPoints.Length; i++)
        {
            // Rays reach only 0.005 units, so only colliders touching the surface are found.
            if (Physics.Raycast(faceMidPoints[i],faceNormals[i].normalized,out rch,0.005f))
            {
                if (rch.collider.gameObject.layer!=LayerMask.NameToLayer("IngredientAreaTrigger"))
                {
                    OutsideCollision = true;
                    // Target keeps the last outward hit in triangle order and is not cleared on
                    // checks that find nothing.
                    Target = rch.collider.gameObject;
                }
            }
            Debug.DrawRay(faceMidPoints[i], faceNormals[i].normalized * 0.005f);
            if (Physics.Raycast(faceMidPoints[i], -faceNormals[i].normalized, out rch, 0.005f))
            {
                if (rch.collider.gameObject.layer != LayerMask.NameToLayer("IngredientAreaTrigger"))
                {
                    InsideCollision = true;
                }
            }
        }
        FrameBlocker = 10;
    }
    public Vector3 GetVertexWorldPosition(Vector3 vertex, Transform owner)
    {
        // MultiplyPoint3x4 applies the owner's full position, rotation and scale to the local
        // vertex.
        return owner.localToWorldMatrix.MultiplyPoint3x4(vertex);
    }
    private void OnDrawGizmos()
    {
        if (faceMidPoints == null || faceNormals == null)
        {
            return;
        }
        Gizmos.color = Color.white;
        for (int i = 0; i < faceMidPoints.Length; i++)
        { 
            // Outward normals are drawn in white and inward ones in red, each 0.01 long, using the
            // last computed values.
            Gizmos.DrawRay(faceMidPoints[i], faceNormals[i].normalized * 0.01f);
        }
        Gizmos.color = Color.red;
        for (int i = 0; i < faceMidPoints.Length; i++)
        {
            Gizmos.DrawRay(faceMidPoints[i], -faceNormals[i].normalized * 0.01f);
        }
    }
}
