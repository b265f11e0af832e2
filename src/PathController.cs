/*
 * Runs grid path searches one at a time from a bounded request queue and hands results back
 * through callbacks, and defines HighlightedPath, the base for components that keep a path to a
 * target current. RequestPath enqueues, TryProcessNext starts a FindPath coroutine when none is
 * running, and FinishedProcessingPath invokes the stored callback and pulls the next request.
 * FindPath is an A* search over Grid nodes; RetracePath walks Parent links back from the end and
 * GetSimplifyPath keeps only the points where direction changes. HighlightedPath registers itself
 * with the controller, requests a path to its Target, stores successful results in Path, and
 * re-requests when its ends drift off that path.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LanleTix;

[RequireComponent(typeof(Grid))]
public class PathController : Singleton<PathController>
{
    [SerializeField]
    private HighlightedPathLine highlightedPathLine;
    [SerializeField]
    private HighlightedPathDots highlightedPathDots;
    [SerializeField]
    private int maxActiveRequestsCount = 10;
    /// <summary>
    /// Every HighlightedPath registered from its Awake; each removes itself in OnDestroy.
    /// </summary>
    private List<HighlightedPath> highlightedPaths = new List<HighlightedPath>();
    /// <summary>
    /// Pending requests, capped at maxActiveRequestsCount; the request being processed is no longer
    /// in the queue.
    /// </summary>
    private Queue<PathInfo> requests = new Queue<PathInfo>();
    /// <summary>
    /// Set by TryProcessNext and read by FinishedProcessingPath to reach the right callback.
    /// </summary>
    private PathInfo currentPathRequest;
    private bool isProcessingPath;
    /// <summary>
    /// Создает объект с типом HighlightedPath.
    /// </summary>
    /// <typeparam name="T">HighlightedPathDots или HighlightedPathLine.</typeparam>
    /// <param name="parent">Родительский элемент объекта.</param>
    /// <returns></returns>
    public T Create<T>(Transform parent = null) where T : HighlightedPath
    {
        // Instantiates the matching serialized prefab under parent; any other T yields null.
        if (typeof(T) == typeof(HighlightedPathLine))
        {
            return Instantiate(highlightedPathLine, parent) as T;
        }
        else if (typeof(T) == typeof(HighlightedPathDots))
        {
            return Instantiate(highlightedPathDots, parent) as T;
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Добавляет HighlightedPath в пути подсвечивания.
    /// </summary>
    /// <param name="path">Добавляемый HighlightedPath.</param>
    public void AddHighlightedPath(HighlightedPath path)
    {
        if (path == null)
        {
            throw new System.ArgumentNullException("path", "Highlighted path is null.");
        }

        // A path already in the list is ignored, so registering twice leaves one entry.
        if (!highlightedPaths.Contains(path))
        {
            highlightedPaths.Add(path);
        }
    }
    /// <summary>
    /// Удаляет выбранный HighlightedPath из списка путей подсвечивоания.
    /// </summary>
    /// <param name="path">Выбранный HighlightedPath.</param>
    public void RemoveHighlighthedPath(HighlightedPath path)
    {
        if (path == null)
        {
            throw new System.ArgumentNullException("path", "Highlighted path is null.");
        }

        if (highlightedPaths.Contains(path))
        {
            highlightedPaths.Remove(path);
        }
    }
    /// <summary>
    /// Меняет HighlightedPath пути на тестовый.
    /// </summary>
    public void ChangeHighlightedPathsStyle()
    {
        List<HighlightedPath> addedPaths = new List<HighlightedPath>();

        // Test-only partners are skipped, so each pass only considers original paths.
        foreach (var path in highlightedPaths.Where(x => !x.IsHighlightedPathOnlyForTests))
        {
            var pathComponents = path.GetComponentsInChildren<HighlightedPath>();
            // Two or more HighlightedPath components under a path mean a partner was created on an
            // earlier call, so this pass swaps which one is visible by flipping each component
            // between Show and Hide.
            if (pathComponents.Length >= 2)
            {
                foreach (var component in pathComponents)
                {
                    if (component.IsActive)
                    {
                        component.Hide();
                    }
                    else
                    {
                        component.Show();
                    }
                }
            }
            else
            {
                // Paths without a partner are collected and handled after the loop, because
                // creating a partner registers it in highlightedPaths through its Awake while that
                // list is being enumerated.
                addedPaths.Add(path);
            }
        }

        CreateHighlightedPathsForTests(addedPaths);
    }
    /// <summary>
    /// Создает HighlightedPath у пути для теста.
    /// </summary>
    /// <param name="paths">Список путей, для которых будет создан HighlightedPath.</param>
    private void CreateHighlightedPathsForTests(List<HighlightedPath> paths)
    {
        if (paths == null)
        {
            throw new System.ArgumentNullException("paths", "Paths list in null");
        }

        foreach (var path in paths)
        {
            HighlightedPath newHighlightedPath = null;

            // A dots path gets a line partner and a line path gets a dots partner, created as a
            // child at the same position with the same Target.
            if (path is HighlightedPathDots)
            {
                newHighlightedPath = Create<HighlightedPathLine>(path.transform);
            }
            else if (path is HighlightedPathLine)
            {
                newHighlightedPath = Create<HighlightedPathDots>(path.transform);
            }

            newHighlightedPath.transform.position = path.transform.position;
            newHighlightedPath.Target = path.Target;
            // Marking the partner test-only keeps later ChangeHighlightedPathsStyle passes from
            // giving it a partner of its own.
            newHighlightedPath.IsHighlightedPathOnlyForTests = true;
            path.Hide();
        }
    }
    /// <summary>
    /// Создает запрос пути.
    /// </summary>
    /// <param name="pathStart">Начало пути.</param>
    /// <param name="pathEnd">Конец пути.</param>
    /// <param name="callback">Обратный вызов, в котором обязтано быть 
    /// указано использование Vector3[]</param>
    public void RequestPath(Vector3 pathStart, Vector3 pathEnd, System.Action<Vector3[], bool> callback)
    {
        // When the queue already holds maxActiveRequestsCount entries the request is dropped and
        // its callback is never called; HighlightedPath keeps requesting from Update while it has
        // no path or a stale one.
        if (requests.Count < maxActiveRequestsCount)
        {
            PathInfo newRequest = new PathInfo(pathStart, pathEnd, callback);
            requests.Enqueue(newRequest);
        }

        TryProcessNext();
    }
    /// <summary>
    /// Запускает поиск пути, если для этого есть все рассчеты.
    /// </summary>
    private void TryProcessNext()
    {
        // Only one search runs at a time, which matters because the search writes its costs and
        // Parent links onto the shared Grid nodes.
        if (!isProcessingPath && requests.Count > 0)
        {
            currentPathRequest = requests.Dequeue();
            isProcessingPath = true;
            StartFindPath(currentPathRequest.PathStart, currentPathRequest.PathEnd);
        }
    }
    /// <summary>
    /// Действия, проводимые при завершении поиска пути.
    /// </summary>
    /// <param name="path">Путь.</param>
    /// <param name="success">Удачно или нет.</param>
    private void FinishedProcessingPath(Vector3[] path, bool success)
    {
        // The callback runs before isProcessingPath is cleared, so a request made from inside it
        // is only queued; the TryProcessNext call after the reset starts it.
        currentPathRequest.Callback(path, success);
        isProcessingPath = false;
        TryProcessNext();
    }
    /// <summary>
    /// Запускает поиск пути.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    private void StartFindPath(Vector3 source, Vector3 target)
    {
        StartCoroutine(FindPath(source, target));
    }
    /// <summary>
    /// Ищет кратчайший путь.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    private IEnumerator FindPath(Vector3 source, Vector3 target)
    {
        Vector3[] waypoints = new Vector3[0];
        bool pathSuccess = false;

        Node startNode = Grid.Me.GetNodeFromWorldPoint(source);
        Node endNode = Grid.Me.GetNodeFromWorldPoint(target);
        // A point outside the grid finishes with an empty, unsuccessful result; the yield first
        // delays the callback by a frame so it never fires inside RequestPath.
        if (startNode == null || endNode == null)
        {
            yield return null;
            waypoints = new Vector3[0];
            FinishedProcessingPath(waypoints, pathSuccess);
            yield break;
        }

        // An unwalkable end is replaced by the node GetClosetNodeFromNode returns relative to the
        // start, then the start likewise against the possibly new end; if either is still
        // unwalkable the search is skipped and the result is unsuccessful.
        if (!endNode.IsWalkable)
        {
            endNode = Grid.Me.GetClosetNodeFromNode(startNode, endNode);
        }
        if (!startNode.IsWalkable)
        {
            startNode = Grid.Me.GetClosetNodeFromNode(endNode, startNode);
        }

        if (startNode.IsWalkable && endNode.IsWalkable)
        {
            Heap<Node> openSet = new Heap<Node>(Grid.Me.MaxSize);
            HashSet<Node> closedSet = new HashSet<Node>();
            openSet.Add(startNode);

            // The whole search runs in this frame without yielding; reaching endNode sets success,
            // while emptying the open set leaves it false.
            while (openSet.Count > 0)
            {
                Node currentNode = openSet.RemoveFirst();
                closedSet.Add(currentNode);

                if (currentNode == endNode)
                {
                    pathSuccess = true;
                    break;
                }

                foreach (var node in Grid.Me.GetNeighbours(currentNode))
                {
                    if (!node.IsWalkable || closedSet.Contains(node))
                    {
                        continue;
                    }

                    // Cost to the neighbour is the current node's cost plus the distance between
                    // them plus the neighbour's Penalty, so penalised nodes are chosen only when
                    // they save more than they add.
                    int newMovementCostToNeighbour = currentNode.GCost + currentNode.GetDistance(node) + node.Penalty;
                    // The openSet check makes any GCost left on a node by an earlier search
                    // irrelevant: a node not yet opened in this search is always taken and
                    // overwritten.
                    if (newMovementCostToNeighbour < node.GCost || !openSet.Contains(node))
                    {
                        node.GCost = newMovementCostToNeighbour;
                        node.HCost = node.GetDistance(endNode);
                        node.Parent = currentNode;

                        if (!openSet.Contains(node))
                        {
                            openSet.Add(node);
                        }
                        else
                        {
                            // An already open node just got a cheaper cost, so the heap is told to
                            // reposition it.
                            openSet.Update(node);
                        }
                    }
                }
            }
        }

        // Yielding here delivers the result a frame later, so callers such as
        // HighlightedPathDots.Start finish before the callback runs.
        yield return null;

        if (pathSuccess)
        {
            waypoints = RetracePath(startNode, endNode);
        }
        FinishedProcessingPath(waypoints, pathSuccess);
    }
    /// <summary>
    /// Составляет путь на основе найденных нод.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    private Vector3[] RetracePath(Node source, Node target)
    {
        List<Node> path = new List<Node>();
        var currentNode = target;
        // Follows Parent links from the target back to the source, so the list runs end to start.
        while (currentNode != source)
        {
            path.Add(currentNode);
            currentNode = currentNode.Parent;
        }
        path.Add(source);
        // Adding source a second time gives a zero step at the end of GetSimplifyPath, which
        // differs from any real step and forces the source's position into the output.
        path.Add(source);
        Vector3[] waypoints = GetSimplifyPath(path);

        return waypoints;
    }
    /// <summary>
    /// Возвращает упрощенный путь без повторяющихся линий.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private Vector3[] GetSimplifyPath(List<Node> path)
    {
        List<Vector3> waypoints = new List<Vector3>();
        Vector2 directionOld = Vector2.zero;

        for (int i = 1; i < path.Count; i++)
        {
            // A point is emitted whenever the grid step changes. Example: target (3,0), (2,0),
            // (1,0), source (0,0) and the repeated source give steps (1,0), (1,0), (1,0), (0,0),
            // so only the target and source positions are kept, with index 0 the target end. When
            // start and end are the same node the only step is (0,0), equal to the initial
            // directionOld, and the array is empty.
            Vector2 directionNew = new Vector2(path[i - 1].GridX - path[i].GridX, path[i - 1].GridY - path[i].GridY);
            if (directionNew != directionOld)
            {
                waypoints.Add(path[i - 1].WorldPosition);
            }

            directionOld = directionNew;
        }
        return waypoints.ToArray();
    }
}

public abstract class HighlightedPath : MonoBehaviour
{
    /// <summary>
    /// Один объект может подсвечиваться как дотсами, так и линиями 
    /// </summary>
    [HideInInspector]
    public bool IsHighlightedPathOnlyForTests;
    [SerializeField]
    private Transform target;
    [SerializeField]
    private GameObject startWaypointPrefab;
    [SerializeField]
    private GameObject endWaypointPrefab;
    [SerializeField]
    private float maxDistanceBetweenWaypoints = 1f;
    [SerializeField]
    private float delayAfterCompletedImpuls = 1f;
    /// <summary>
    /// Latest successful waypoints, ordered from the target end at index 0 to this object's end;
    /// PreviousPath keeps the result before it for IsPathCompatibility.
    /// </summary>
    protected Vector3[] Path { get; private set; }
    protected Vector3[] PreviousPath { get; private set; }
    /// <summary>
    /// Taken from the object's active state in Awake and afterwards changed only by Show and Hide.
    /// </summary>
    public bool IsActive { get; private set; }
    public Transform Target
    {
        get { return target; }
        set { target = value; }
    }
    public GameObject StartWaypointPrefab
    {
        get { return startWaypointPrefab; }
        set { startWaypointPrefab = value; }
    }
    public GameObject EndWaypointPrefab
    {
        get { return endWaypointPrefab; }
        set { endWaypointPrefab = value; }
    }
    public float MaxDistanceBetweenWaypoints
    {
        get { return maxDistanceBetweenWaypoints; }
        set { maxDistanceBetweenWaypoints = value; }
    }
    public float DelayAfterCompletedImpuls
    {
        get { return delayAfterCompletedImpuls; }
        set { delayAfterCompletedImpuls = value; }
    }
    protected virtual void Awake()
    {
        // Awake reaches PathController.Me, so the controller must exist when any HighlightedPath
        // wakes.
        PathController.Me.AddHighlightedPath(this);
        IsActive = gameObject.activeSelf;
    }
    protected virtual void Start()
    {
        CreatePathRequest();
    }
    protected virtual void Update()
    {
        // With a target and a usable path a request is made only when the status is NotActual;
        // with a target but no usable path one is requested every frame, limited by the queue cap;
        // without a target the path is hidden every frame.
        if (IsPath(Path) && IsTarget())
        {
            var status = GetPathActualStatus();
            if (status == PathActualStatus.NotActual)
            {
                CreatePathRequest();
            }
        }
        else if (IsTarget())
        {
            CreatePathRequest();
        }
        else
        {
            Hide();
        }
    }
    /// <summary>
    /// Создает запрос на обновление пути.
    /// </summary>
    private void CreatePathRequest()
    {
        if (Target == null)
        {
            return;
        }

        PathController.Me.RequestPath(transform.position, Target.position, OnPathFound);
    }
    protected virtual void OnPathFound(Vector3[] path, bool successful)
    {
        // Failed searches leave Path untouched, so the last good path stays in use.
        if (successful)
        {
            PreviousPath = Path;
            Path = path;
        }
    }
    /// <summary>
    /// Проверяет старый и новый путь на рассходжение конечных элементов.
    /// </summary>
    /// <param name="maxDisntace"></param>
    /// <returns></returns>
    protected bool IsPathCompatibility(float maxDisntace)
    {
        if (!IsPath(PreviousPath))
        {
            return true;
        }

        // Compares the first two points of the old and new path. Example: maxDisntace 1, old
        // [(0,0,0),(2,0,0)], new [(0.5,0,0),(4,0,0)]: index 0 is 0.5 apart and passes, index 1 is
        // 2 apart and returns false. A new path with fewer than two points also returns false.
        for (int i = 0; i < 2; i++)
        {
            if (PreviousPath.Length - 1 >= i &&
                Path.Length - 1 >= i &&
                Vector3.Distance(PreviousPath[i], Path[i]) <= maxDisntace)
            {
                continue;
            }
            else
            {
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Проверяет актуален ли путь.
    /// </summary>
    /// <returns></returns>
    protected PathActualStatus GetPathActualStatus()
    {
        var sourceNode = Grid.Me.GetNodeFromWorldPoint(transform.position);
        var endPathNode = Grid.Me.GetNodeFromWorldPoint(Path[Path.Length - 1]);
        var targetNode = Grid.Me.GetNodeFromWorldPoint(Target.position);
        var startPathNode = Grid.Me.GetNodeFromWorldPoint(Path[0]);

        // Any of the four points off the grid gives Missing, which Update does not treat as a
        // reason to re-request.
        if (sourceNode == null || endPathNode == null || targetNode == null || startPathNode == null)
        {
            return PathActualStatus.Missing;
        }

        // Both callees get the last path point's node in their startPathNode slot and Path[0]'s
        // node in endPathNode, so the source is matched to the last point and the target to the
        // first, in line with the target-first order; NotActual needs both checks to fail.
        if (!IsNodeDistanceCorrect(sourceNode, endPathNode, targetNode, startPathNode) &&
            !IsRealDistanceCorrect(sourceNode, endPathNode, targetNode, startPathNode))
        {
            return PathActualStatus.NotActual;
        }

        return PathActualStatus.Actual;
    }
    /// <summary>
    /// Проверяет на нод-дистанции корректность пути.
    /// </summary>
    /// <param name="sourceNode"></param>
    /// <param name="startPathNode"></param>
    /// <param name="targetNode"></param>
    /// <param name="endPathNode"></param>
    /// <returns></returns>
    private bool IsNodeDistanceCorrect(Node sourceNode, Node startPathNode, Node targetNode, Node endPathNode)
    {
        // A difference of one cell on either axis at either end fails, so this passes only when
        // both ends sit in the very cells the path ends in.
        if (Mathf.Abs(sourceNode.GridX - startPathNode.GridX) >= 1 ||
        Mathf.Abs(sourceNode.GridY - startPathNode.GridY) >= 1 ||
        Mathf.Abs(targetNode.GridX - endPathNode.GridX) >= 1 ||
        Mathf.Abs(targetNode.GridY - endPathNode.GridY) >= 1)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Проверяет на наличие корректного растояния.
    /// </summary>
    /// <param name="sourceNode"></param>
    /// <param name="startPathNode"></param>
    /// <param name="targetNode"></param>
    /// <param name="endPathNode"></param>
    /// <returns></returns>
    private bool IsRealDistanceCorrect(Node sourceNode, Node startPathNode, Node targetNode, Node endPathNode)
    {
        // Uses world positions rather than the node arguments: this object must be within
        // NodeDiameter of the last path point and Target within NodeDiameter of the first.
        if (Vector3.Distance(transform.position, Path[Path.Length - 1]) > Grid.Me.NodeDiameter ||
            Vector3.Distance(Target.position, Path[0]) > Grid.Me.NodeDiameter)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Проверяет на наличие корректного пути.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    protected bool IsPath(Vector3[] path)
    {
        // Fewer than two points cannot form a segment, so an empty search result counts as no
        // path.
        return path != null && path.Length >= 2;
    }
    /// <summary>
    /// Проверяет на наличие корректной цели.
    /// </summary>
    /// <returns></returns>
    protected bool IsTarget()
    {
        return Target != null;
    }
    public virtual void Show()
    {
        IsActive = true;
    }
    public virtual void Hide()
    {
        IsActive = false;
    }
    protected virtual void OnDestroy()
    {
        PathController.Me.RemoveHighlighthedPath(this);
    }
    protected virtual void OnDrawGizmos()
    {
        // Draws the current path in white between consecutive points for viewing in the editor.
        if (Path != null)
        {
            for (int i = 1; i < Path.Length; i++)
            {
                Gizmos.color = Color.white;
                Gizmos.DrawLine(Path[i - 1], Path[i]);
            }
        }
    }
}
