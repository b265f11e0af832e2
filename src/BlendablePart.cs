/*
 * Prepares a mesh so a shader can blend its textures by heat: each vertex gets a vertex color and
 * a blend factor in uv2.x. Start picks the mesh from a MeshFilter or a SkinnedMeshRenderer, as
 * this part's own copy or the shared asset depending on createMeshInstance. It then tags every
 * vertex with the nearest ThermalAreaChecker, posing skinned vertices through their bones first.
 * BlendTextures reads each area's visual step and percent and writes them per vertex, or uses one
 * area for the whole mesh when blendAllMesh is set. Start must run first, since it fills the
 * vertex, color, uv and area arrays that BlendTextures indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

[RequireComponent(typeof(Highlighter))]
[RequireComponent(typeof(Clickable))]
public class BlendablePart : Clickable {

    [Header("BlendablePart")]
    public Renderer myRenderer;
    public SkinnedMeshRenderer myRendererColl;
    public MeshFilter meshFilter;

    /// <summary>
    /// Not serialized, so it keeps its default of true unless code changes it before Start. When
    /// true the part edits its own mesh copy and writes colors and uv2 in Start; when false it uses
    /// the shared mesh and reads the colors and uv2 already on it.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public bool createMeshInstance = true;

    protected SkinnedMeshRenderer smr;
    
    
    private Vector3[] vertices;

    private Vector2[] uvBackup;
    /// <summary>
    /// One entry per vertex: an index into thermalAreaCheckers, or -1 when no area was assigned
    /// (always the case with blendAllMesh).
    /// </summary>
    private sbyte[] verticesAreas;
    private Color[] colors;
    protected Mesh partMesh;
    public Mesh PartMesh { get { return partMesh; } }

    private Transform meshFilterTransform;
    private Matrix4x4[] bindposes;
    private BoneWeight[] boneWeights;

    public bool blendAllMesh;
    public List<ThermalAreaChecker> thermalAreaCheckers;
    /// <summary>
    /// Maps a visual step to a vertex color: step 0 is red, 1 is green, 2 is blue, so steps must
    /// stay in 0..2.
    /// </summary>
    static Color[] _tmpColor = new Color[] { Color.red, Color.green, Color.blue };

    protected ThermalGoodness.ThermalGoodnessArea singleThermalArea;

    public bool blendOnceOnStart;
    protected virtual void Start()
    {
        if (myRenderer == null)
        {
            myRenderer = GetComponent<Renderer>();
        }

        if (myRenderer != null && myRenderer is SkinnedMeshRenderer)
        {
            smr = (SkinnedMeshRenderer)myRenderer;
        }

        if (meshFilter == null)
        {
            meshFilter = GetComponent<MeshFilter>();
        }

        if (meshFilter != null)
        {
            if (createMeshInstance)
            {
                // Reading MeshFilter.mesh gives the filter its own mesh instance, so edits here do
                // not reach the shared asset.
                partMesh = meshFilter.mesh;
            }
            else
            {
                partMesh = meshFilter.sharedMesh;
            }
        }
        else if (smr != null)
        {
            if (createMeshInstance)
            {
                // SkinnedMeshRenderer has no per-instance mesh property, so the copy is made
                // explicitly and assigned back so the renderer draws it.
                partMesh = Instantiate(smr.sharedMesh);
                smr.sharedMesh = partMesh;
            }
            else
            {
                partMesh = smr.sharedMesh;
            }
            bindposes = partMesh.bindposes;
            boneWeights = partMesh.boneWeights;
        }

        if (partMesh == null)
        {
            return;
        }


        if (meshFilter != null)
        {
            meshFilterTransform = meshFilter.GetComponent<Transform>();
        }
        else if (smr != null)
        {
            meshFilterTransform = smr.GetComponent<Transform>();
        }

        vertices = partMesh.vertices;
        colors = new Color[vertices.Length];
        // Used here only as a per-vertex Vector2 array; the loop below zeroes it, and it is later
        // written as uv2.
        uvBackup = partMesh.uv;

        Matrix4x4[] boneMatrices = null;
        if (!blendAllMesh)
        {
            if (smr != null)
            {
                var bones = smr.bones;
                boneMatrices = new Matrix4x4[bones.Length];
                for (int i = 0; i < boneMatrices.Length; i++)
                {
                    // Bone world matrix times bind pose maps a mesh-space vertex to that bone's
                    // current world position, as skinning does.
                    boneMatrices[i] = bones[i].localToWorldMatrix * bindposes[i];
                }
            }
        }
        verticesAreas = new sbyte[vertices.Length];
        for (int i = 0; i < colors.Length; ++i)
        {
            colors[i] = new Color(1, 0, 0, 0);
            uvBackup[i] = new Vector2(0, 0);
            verticesAreas[i] = -1;

            if (!blendAllMesh)
            {
                if (smr != null)
                {
                    var bw = boneWeights[i];
                    var mx0 = boneMatrices[bw.boneIndex0];
                    var mx1 = boneMatrices[bw.boneIndex1];
                    var mx2 = boneMatrices[bw.boneIndex2];
                    var mx3 = boneMatrices[bw.boneIndex3];

                    Matrix4x4 mx = new Matrix4x4();

                    // Blends the four bone matrices element by element by their weights; weights
                    // 0.75 and 0.25 give 75% of mx0 plus 25% of mx1.
                    for (int k = 0; k < 16; ++k)
                    {
                        mx[k] = mx0[k] * bw.weight0 + mx1[k] * bw.weight1 + mx2[k] * bw.weight2 + mx3[k] * bw.weight3;
                    }

                    // Set to -1 just above, so this test always passes here.
                    if (verticesAreas[i] == -1)
                    {
                        var newPos = mx.MultiplyPoint3x4(vertices[i]);
                        verticesAreas[i] = GetThermalAreaIndex(newPos);
                    }
                }
                else if (meshFilterTransform != null)
                {
                    if (verticesAreas[i] == -1)
                    {
                        // Unskinned meshes reach world space through the mesh object's transform.
                        Vector3 worldPt = meshFilterTransform.TransformPoint(vertices[i]);
                        verticesAreas[i] = GetThermalAreaIndex(worldPt);
                    }
                }
            }
        }

        if (createMeshInstance)
        {
            partMesh.colors = colors;  //this color will turn invisible by the shader
            partMesh.uv2 = uvBackup;   //this will represent the blend factor for the texture
        }
        else
        {
            // With a shared mesh, the arrays take the mesh's existing values instead of
            // overwriting the shared asset at start.
            colors = partMesh.colors;
            uvBackup = partMesh.uv2;
        }
        // Blends at start only when the part owns its mesh copy.
        if (blendOnceOnStart && createMeshInstance)
            BlendTextures();
    }

    /// <summary>
    /// Destroys partMesh only when it is this part's own copy, i.e. when createMeshInstance is true.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (partMesh != null && createMeshInstance)
            Destroy(partMesh);
    }

    protected void BlendTextures()
    {
        List<float> thermalStepPercents = null;
        List<int> thermalSteps = null;
        float blendFactor = 0f;
        int step = 0;

        if (blendAllMesh)
        {
            blendFactor = singleThermalArea.GetVisualStepPercent(out step);
            // Keeps the factor in 0 up to just under step + 1; with step 1, a percent of 2.3
            // becomes 1.9999 and -0.2 becomes 0.
            blendFactor = Mathf.Clamp(blendFactor, 0, step + 1 - 0.0001f);
        }
        else
        {
            GetVisualData(out thermalSteps, out thermalStepPercents);
        }

        for (int k = 0; k < colors.Length; k++)
        {
            float blend = uvBackup[k].x;

            if (blendAllMesh)
            {
                blend = blendFactor;
                colors[k] = _tmpColor[step];
            }
            else
            {
                // Areas past the end of the lists fall back to a 0.99 blend and blue.
                blend = thermalStepPercents.Count > verticesAreas[k] ? thermalStepPercents[verticesAreas[k]] : .99f;
                colors[k] = thermalSteps.Count > verticesAreas[k] ? _tmpColor[thermalSteps[verticesAreas[k]]] : Color.blue;
            }

            // The blend goes in uv2.x; y stays 0.
            uvBackup[k] = new Vector2(blend, 0f);
        }

        // Mesh arrays are copied in and out, so they must be assigned back for the changes to
        // reach the mesh.
        partMesh.colors = colors;
        partMesh.uv2 = uvBackup;
    }

    /// <summary>
    /// Returns the index of the checker nearest to a world point; ties keep the earlier one, and an
    /// empty list yields 0. With distances 3, 1, 1 the result is 1.
    /// </summary>
    sbyte GetThermalAreaIndex(Vector3 point)
    {
        float minDist = float.MaxValue;
        sbyte index = 0;
        for (sbyte i = 0; i < thermalAreaCheckers.Count; ++i)
        {
            var tac = thermalAreaCheckers[i];
            float dist = Vector3.Distance(tac.transform.position, point);
            if (dist < minDist)
            {
                minDist = dist;
                index = i;
            }
        }
        return index;
    }

    /// <summary>
    /// Sets each checker's id to its list position, the same index stored in verticesAreas.
    /// </summary>
    public void AssignThermalAreaCheckersIds()
    {
        if (thermalAreaCheckers != null && thermalAreaCheckers.Count > 0)
        {
            for (int i = 0; i < thermalAreaCheckers.Count; i++)
            {
                thermalAreaCheckers[i].id = i;
            }
        }
    }

    /// <summary>
    /// Fills two parallel lists, entry i for checker i, with each area's step and its clamped
    /// percent, so BlendTextures can index them by a vertex's area.
    /// </summary>
    void GetVisualData(out List<int> steps, out List<float> percent)
    {
        steps = new List<int>();
        percent = new List<float>();
        for (int i = 0; i < thermalAreaCheckers.Count; i++)
        {
            int step;
            float blend = thermalAreaCheckers[i].thermalArea.GetVisualStepPercent(out step);
            blend = Mathf.Clamp(blend, 0, step + 1 - 0.0001f);
            steps.Add(step);
            percent.Add(blend);
        }
    }

    [ContextMenu("Find all thermal area checkers")]
    public void FindAllThermalAreaCheckers()
    {
        // Keeps only children that are active and enabled when this is run from the context menu.
        thermalAreaCheckers = GetComponentsInChildren<ThermalAreaChecker>().Where(x => x.isActiveAndEnabled).ToList();
    }
}
