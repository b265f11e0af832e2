/*
 * Holds one path request: start and end positions, plus the callback that receives the resulting
 * waypoints and a success flag.
 */
using System;
using UnityEngine;

public class PathInfo
{
    public Vector3 PathStart { get; private set; }
    public Vector3 PathEnd { get; private set; }
    public Action<Vector3[], bool> Callback { get; private set; }

    public PathInfo(Vector3 pathStart, Vector3 pathEnd, Action<Vector3[], bool> callback)
    {
        PathStart = pathStart;
        PathEnd = pathEnd;
        Callback = callback;
    }
}
