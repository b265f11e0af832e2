using UnityEngine;

/// <summary>
/// One cell of the pathfinding grid. GCost is the cost from the start, HCost the estimate to the
/// end; the heap hands out the node with the lowest total first, ties going to the lower HCost.
/// </summary>
public class Node : IHeapItem<Node>
{
    public bool IsWalkable { get; private set; }
    public Vector3 WorldPosition { get; private set; }
    public int GridX { get; private set; }
    public int GridY { get; private set; }
    public int Penalty { get; set; }

    public int GCost { get; set; }
    public int HCost { get; set; }
    public Node Parent { get; set; }

    public int HeapIndex { get; set; }

    public Node(bool isWalkable, Vector3 worldPosition, int gridX, int gridY, int penalty)
    {
        IsWalkable = isWalkable;
        WorldPosition = worldPosition;
        GridX = gridX;
        GridY = gridY;
        Penalty = penalty;
        HeapIndex = -1;
    }

    public int FCost
    {
        get { return GCost + HCost; }
    }

    /// <summary>
    /// Grid distance with diagonal steps: 14 per diagonal and 10 per straight step, e.g. 3 across
    /// and 1 up gives 14 + 2 * 10 = 34.
    /// </summary>
    public int GetDistance(Node other)
    {
        int distanceX = Mathf.Abs(GridX - other.GridX);
        int distanceY = Mathf.Abs(GridY - other.GridY);

        if (distanceX > distanceY)
        {
            return 14 * distanceY + 10 * (distanceX - distanceY);
        }
        return 14 * distanceX + 10 * (distanceY - distanceX);
    }

    public int CompareTo(Node other)
    {
        int compare = FCost.CompareTo(other.FCost);
        if (compare == 0)
        {
            compare = HCost.CompareTo(other.HCost);
        }
        // Lower cost means higher priority in the heap.
        return -compare;
    }
}
