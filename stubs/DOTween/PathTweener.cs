// Stand-in for DOTween's path tweens (DOTween): moves a transform from where it is through waypoints at even speed, straight or on a Catmull-Rom curve.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class PathTweener : Tweener
    {
        /// <summary>
        /// Each Catmull-Rom segment is always cut into 10 straight pieces here. DOTween's DOPath
        /// takes this resolution as an argument, with 10 as the default.
        /// </summary>
        const int StepsPerSegment = 10;

        readonly Transform transform;
        readonly Vector3[] waypoints;
        readonly PathType pathType;
        internal Transform lookAt;

        readonly List<Vector3> samples = new List<Vector3>();
        readonly List<float> distances = new List<float>();
        readonly List<int> sampleWaypoint = new List<int>();
        int lastWaypoint = -1;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType)
        {
            this.transform = transform;
            this.waypoints = waypoints ?? new Vector3[0];
            this.duration = duration;
            this.pathType = pathType;
            target = transform;
        }

        internal override void Startup()
        {
            var points = new List<Vector3> { transform.position };
            points.AddRange(waypoints);
            samples.Clear();
            distances.Clear();
            sampleWaypoint.Clear();
            samples.Add(points[0]);
            distances.Add(0f);
            sampleWaypoint.Add(0);
            for (int i = 0; i < points.Count - 1; i++)
            {
                Vector3 p0 = points[Math.Max(0, i - 1)], p1 = points[i], p2 = points[i + 1], p3 = points[Math.Min(points.Count - 1, i + 2)];
                int steps = pathType == PathType.CatmullRom ? StepsPerSegment : 1;
                for (int s = 1; s <= steps; s++)
                {
                    float u = (float)s / steps;
                    Vector3 p = pathType == PathType.CatmullRom ? CatmullRom(p0, p1, p2, p3, u) : Vector3.LerpUnclamped(p1, p2, u);
                    distances.Add(distances[distances.Count - 1] + Vector3.Distance(samples[samples.Count - 1], p));
                    samples.Add(p);
                    sampleWaypoint.Add(s == steps ? i + 1 : i);
                }
            }
        }

        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            float u2 = u * u, u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        internal override void Apply(float t)
        {
            if (samples.Count == 0) return;
            float total = distances[distances.Count - 1];
            float d = Mathf.Clamp01(t) * total;
            int i = 1;
            while (i < samples.Count - 1 && distances[i] < d) i++;
            Vector3 pos;
            int waypoint;
            if (samples.Count == 1 || total <= 0f)
            {
                pos = samples[samples.Count - 1];
                waypoint = t >= 1f ? sampleWaypoint[sampleWaypoint.Count - 1] : 0;
            }
            else
            {
                float segment = distances[i] - distances[i - 1];
                float f = segment > 0f ? (d - distances[i - 1]) / segment : 1f;
                pos = Vector3.LerpUnclamped(samples[i - 1], samples[i], f);
                waypoint = f >= 1f ? sampleWaypoint[i] : sampleWaypoint[i - 1];
            }
            if (snapping) pos = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
            transform.position = pos;
            if (lookAt != null)
            {
                Vector3 dir = lookAt.position - pos;
                if (dir.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(dir);
            }
            if (waypoint != lastWaypoint)
            {
                lastWaypoint = waypoint;
                if (onWaypointChange != null)
                {
                    try { onWaypointChange(waypoint); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}
