/*
 * Builds a walkability and movement-cost grid over a rectangle in the XZ plane, and serves it to
 * pathfinding as nodes. Create sizes the array, then probes every cell with a downward raycast to
 * set walkability and a base penalty, and then box-blurs the penalties so cost falls off gradually
 * around tagged ground. After Create, GetNodeFromWorldPoint maps positions to cells, while
 * GetNeighbours and GetClosetNodeFromNode walk the array. Create must run before any query,
 * because gridArray and the cell counts are filled there. The gizmo drawing reads the penalty
 * range recorded during the blur.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Grid : LanleTix.Singleton<Grid>
{
#region Editor fields.
    [SerializeField]
    private Vector2 gridSize = new Vector2(14, 10);
    [SerializeField]
    private Vector3 gridCenter = new Vector3(1.5f,0, 0f); 
    [SerializeField]
    private float nodeRadius = 0.1f;
    [SerializeField]
    private int obstacleProximityPenalty = 30;
    [SerializeField]
    private int blurPenaltyIterations = 5;
    [EnumFlag] 
    public GridGizmosDebugMode debugMode;
#endregion

    /// <summary>
    /// Only colliders carrying one of these two tags affect a cell; every other hit is ignored.
    /// </summary>
    private readonly List<string> GridTags = new List<string>(){ "A*Walkable", "A*Unwalkable" };

    private Node[,] gridArray;
    private float nodeDiameter;

    private int gridSizeX;
    private int gridSizeY;

    private int penaltyMin;
    private int penaltyMax;

#region Properties
    /// <summary>
    /// With the defaults (14 x 10 area, radius 0.1), this is 70 x 50 = 3500 cells.
    /// </summary>
    public int MaxSize { get { return gridSizeX * gridSizeY; } }
    public Vector3 GridCenter { get { return gridCenter; } }
    public float NodeDiameter { get { return nodeDiameter; } }
#endregion

    protected override void Init()
    {
        Create();
    }
    public void Create()
    {
        Initialize();
        // This is the corner with the lowest x and z; cell (0,0) sits one radius in from it on
        // both axes.
        var worldLeftDownPoint = gridCenter - Vector3.right * gridSize.x / 2 - Vector3.forward * gridSize.y / 2;

        for (var x = 0; x < gridSizeX; x++)
        {
            for (var y = 0; y < gridSizeY; y++)
            {
                var gridAxisH = Vector3.right * (x * nodeDiameter + nodeRadius);
                var gridAxisV = Vector3.forward * (y * nodeDiameter + nodeRadius);
                var centerPos = worldLeftDownPoint + gridAxisH + gridAxisV;

                // The ray starts 100 units above the cell centre, so any tagged collider below
                // that height is found.
                var hits = Physics.RaycastAll(
                    centerPos + Vector3.up * 100,
                    Vector3.down,
                    float.PositiveInfinity
                );

                // If nothing tagged is hit, this is a default RaycastHit whose transform is null,
                // which the check below treats as open ground.
                var hit = hits.FirstOrDefault(value => GridTags.Contains(value.transform.tag));

                var penalty = 0;
                var walkable = false;
                if (hit.transform == null)
                {
                    walkable = true;
                }
                else
                {
                    // Any tagged hit costs 10. With the default obstacleProximityPenalty of 30, an
                    // unwalkable cell starts at 10 + 30 = 40 before blurring.
                    walkable = !string.Equals(hit.transform.tag, "A*Unwalkable");
                    penalty = 10;
                }

                if (!walkable)
                {
                    penalty = penalty + obstacleProximityPenalty;
                }

                gridArray[x, y] = new Node(walkable, centerPos, x, y, penalty);
            }
        }

        // This runs after every cell exists, because the blur reads neighbouring nodes.
        BlurPenaltyMap(blurPenaltyIterations);
    }

    private void Initialize()
    {
        nodeDiameter = nodeRadius * 2;
        gridSizeX = Mathf.RoundToInt(gridSize.x / nodeDiameter);
        gridSizeY = Mathf.RoundToInt(gridSize.y / nodeDiameter);

        // The extremes start inverted so that the first blurred value replaces both.
        penaltyMin = int.MaxValue;
        penaltyMax = int.MinValue;
        gridArray = new Node[gridSizeX, gridSizeY];
    }

    /// <summary>
    /// Separable box blur with a sliding-window sum. Each pass adds the incoming cell and subtracts
    /// the outgoing one instead of re-summing the window. Indices past an edge are clamped, which
    /// repeats the border value. With blurPenaltyIterations 5, the kernel is 11 x 11 and each
    /// result is the window sum divided by 121. A uniform patch of 10s therefore stays 10.
    /// </summary>
    private void BlurPenaltyMap(int blurSize)
    {
        var kernelSize = blurSize * 2 + 1;
        var kernelExtents = (kernelSize - 1) / 2;

        var penaltiesHorizontalPass = new int[gridSizeX, gridSizeY];
        var penaltiesVerticalPass = new int[gridSizeX, gridSizeY];


        for (var y = 0; y < gridSizeY; y++)
        {
            for (var x = -kernelExtents; x <= kernelExtents; x++)
            {
                // For x from -5 to 0 this picks index 0, so the first column is counted six times
                // as edge padding.
                var sampleX = Mathf.Clamp(x, 0, kernelExtents);
                penaltiesHorizontalPass[0, y] += gridArray[sampleX, y].Penalty;
            }

            for (var x = 1; x < gridSizeX; x++)
            {
                var removeIndex = Mathf.Clamp(x - kernelExtents - 1, 0, gridSizeX);
                var addIndex = Mathf.Clamp(x + kernelExtents, 0, gridSizeX - 1);

                penaltiesHorizontalPass[x, y] = penaltiesHorizontalPass[x - 1, y] - gridArray[removeIndex, y].Penalty + gridArray[addIndex, y].Penalty;
            }
        }

        for (var x = 0; x < gridSizeX; x++)
        {
            for (var y = -kernelExtents; y <= kernelExtents; y++)
            {
                var sampleY = Mathf.Clamp(y, 0, kernelExtents);
                penaltiesVerticalPass[x, 0] += penaltiesHorizontalPass[x, sampleY];
            }

            // Row 0 is written here, outside the loop below, so its value does not feed penaltyMin
            // or penaltyMax.
            var blurredPenalty = Mathf.RoundToInt((float)penaltiesVerticalPass[x, 0] / (kernelSize * kernelSize));
            gridArray[x, 0].Penalty = blurredPenalty;

            for (var y = 1; y < gridSizeY; y++)
            {
                var removeIndex = Mathf.Clamp(y - kernelExtents - 1, 0, gridSizeY);
                var addIndex = Mathf.Clamp(y + kernelExtents, 0, gridSizeY - 1);
                
                penaltiesVerticalPass[x, y] = penaltiesVerticalPass[x, y - 1] - penaltiesHorizontalPass[x, removeIndex] + penaltiesHorizontalPass[x, addIndex];
                blurredPenalty = Mathf.RoundToInt((float)penaltiesVerticalPass[x, y] / (kernelSize * kernelSize));
                gridArray[x, y].Penalty = blurredPenalty;

                if (blurredPenalty > penaltyMax)
                {
                    penaltyMax = blurredPenalty;
                }

                if (blurredPenalty < penaltyMin)
                {
                    penaltyMin = blurredPenalty;
                }
            }
        }
    }

    /// <summary>
    /// Collects every cell in the (2*range+1)-square around the node, excluding the node itself.
    /// Range 1 gives up to 8 cells, fewer at the edges.
    /// </summary>
    public List<Node> GetNeighbours(Node node, int range = 1)
    {
        var neighbours = new List<Node>();
        for (var x = -range; x <= range; x++)
        {
            for (var y = -range; y <= range; y++)
            {
                if (x == 0 && y == 0)
                {
                    continue;
                }

                var checkX = node.GridX + x;
                var checkY = node.GridY + y;

                if (IsWithinGridLimits(checkX, checkY))
                {
                    neighbours.Add(gridArray[checkX, checkY]);
                }
            }
        }

        return neighbours;
    }

    public Node GetNodeFromWorldPoint(Vector3 worldPoint)
    {
        // Fraction across the grid on x, and below on world z; the point's height is ignored.
        var percentX = ((worldPoint - gridCenter).x + gridSize.x / 2) / gridSize.x;
        var percentY = ((worldPoint - gridCenter).z + gridSize.y / 2) / gridSize.y;

        if (percentX < 0 || percentX > 1 || percentY < 0 || percentY > 1)
        {
            return null;
        }

        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);

        // Mathf.RoundToInt rounds halves to even. A point at the default centre gives 69 * 0.5 =
        // 34.5, which becomes 34, and 49 * 0.5 = 24.5, which becomes 24.
        var x = Mathf.RoundToInt((gridSizeX - 1) * percentX);
        var y = Mathf.RoundToInt((gridSizeY - 1) * percentY);

        return gridArray[x, y];
    }

    /// <summary>
    /// Searches rings around endNode, widening range by one on each recursive call, until a
    /// walkable cell appears.
    /// </summary>
    public Node GetClosetNodeFromNode(Node startNode, Node endNode, int range = 1)
    {
        var nodes = GetNeighbours(endNode, range);
        if (nodes.Any(value => value.IsWalkable))
        {
            // LINQ OrderBy is stable. The second sort therefore decides the order by distance to
            // endNode, and ties keep the earlier penalty order.
            var closetNode = nodes.Where(value => value.IsWalkable).OrderBy(value => value.Penalty).OrderBy(value => value.GetDistance(endNode)).Select(value => value).First();
            return closetNode;
        }

        return GetClosetNodeFromNode(startNode, endNode, range += 1);
    }

    /// <summary>
    /// Checks grid limits for a given x and y value index.
    /// </summary>
    private bool IsWithinGridLimits(int x, int y)
    {
        return x >= 0 && x < gridSizeX && y >= 0 && y < gridSizeY;
    }

#region Grid management
    [ContextMenu("Recreate grid")]
    void RecreateGrid()
    {
        Create();
    }
#endregion

#region Debugging
    void OnDrawGizmos()
    {
        if (gridArray == null)
        {
            return;
        }

        foreach (Node node in gridArray)
        {
            if (node != null)
            {
                bool drawGizmos = false;
                var gizmosColor = Color.gray;
                if (debugMode.HasFlag(GridGizmosDebugMode.WalkableDebug) && node.IsWalkable)
                {
                    gizmosColor = Color.green;
                    drawGizmos = true;
                }

                if (debugMode.HasFlag(GridGizmosDebugMode.UnwalkableDebug) && !node.IsWalkable)
                {
                    gizmosColor = Color.red;
                    drawGizmos = true;
                }

                if (debugMode.HasFlag(GridGizmosDebugMode.PenaltyDebug))
                {
                    // Scales the colour from full brightness at penaltyMin to black at penaltyMax.
                    // With this flag alone, a cell starts from gray.
                    gizmosColor = gizmosColor * Color.Lerp(Color.white, Color.black, Mathf.InverseLerp(penaltyMin, penaltyMax, node.Penalty));
                    drawGizmos = true;
                }

                if (drawGizmos)
                {
                    Gizmos.color = gizmosColor;
                    Gizmos.DrawCube(node.WorldPosition, new Vector3(nodeDiameter, 0.01f, nodeDiameter));
                }
            }
        }
    }
#endregion
}
