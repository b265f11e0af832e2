// Stand-in for the collision geometry of Unity's physics engine: a collider's world shape (oriented box, sphere or capsule) and the ray, overlap and sweep tests on it.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    internal struct PhysicsShape
    {
        public const int Box = 0, Sphere = 1, Capsule = 2;

        public int Kind;
        public N.Vector3 Center;          // world centre
        public N.Vector3 X, Y, Z;         // world unit axes of the box (capsule: of its enclosing box)
        public N.Vector3 Half;            // half extents along X, Y, Z
        public float Radius;              // sphere, capsule
        public N.Vector3 P0, P1;          // capsule segment ends

        // ---- construction ----

        public static N.Vector3 V(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static Vector3 U(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static N.Quaternion Q(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);

        static N.Vector3 Abs(N.Vector3 v) => N.Vector3.Abs(v);

        public static PhysicsShape MakeBox(N.Vector3 center, N.Quaternion rot, N.Vector3 half)
        {
            var s = new PhysicsShape { Kind = Box, Center = center, Half = Abs(half) };
            s.SetAxes(rot);
            return s;
        }

        public static PhysicsShape MakeSphere(N.Vector3 center, float radius)
        {
            return new PhysicsShape { Kind = Sphere, Center = center, Radius = Math.Abs(radius),
                X = N.Vector3.UnitX, Y = N.Vector3.UnitY, Z = N.Vector3.UnitZ, Half = new N.Vector3(Math.Abs(radius)) };
        }

        /// <summary>Capsule along local axis `dir` (0 x, 1 y, 2 z) of `rot`, total length `height` (caps included).</summary>
        public static PhysicsShape MakeCapsule(N.Vector3 center, N.Quaternion rot, int dir, float radius, float height)
        {
            var s = new PhysicsShape { Kind = Capsule, Center = center, Radius = Math.Abs(radius) };
            s.SetAxes(rot);
            float hs = Math.Max(0f, Math.Abs(height) * 0.5f - s.Radius);
            N.Vector3 axis = dir == 0 ? s.X : dir == 2 ? s.Z : s.Y;
            s.P0 = center - axis * hs;
            s.P1 = center + axis * hs;
            float r = s.Radius, l = hs + r;
            s.Half = dir == 0 ? new N.Vector3(l, r, r) : dir == 2 ? new N.Vector3(r, r, l) : new N.Vector3(r, l, r);
            return s;
        }

        /// <summary>A collider shape in world space from its transform: local centre, rotation and lossy scale applied.</summary>
        public static N.Vector3 WorldPoint(Transform t, Vector3 local)
        {
            return V(t.position) + N.Vector3.Transform(V(local) * V(t.lossyScale), Q(t.rotation));
        }

        void SetAxes(N.Quaternion rot)
        {
            X = N.Vector3.Normalize(N.Vector3.Transform(N.Vector3.UnitX, rot));
            Y = N.Vector3.Normalize(N.Vector3.Transform(N.Vector3.UnitY, rot));
            Z = N.Vector3.Normalize(N.Vector3.Transform(N.Vector3.UnitZ, rot));
        }

        N.Vector3 Axis(int i) => i == 0 ? X : i == 1 ? Y : Z;
        float HalfOf(int i) => i == 0 ? Half.X : i == 1 ? Half.Y : Half.Z;

        /// <summary>The same shape grown by `d` on every side.</summary>
        public PhysicsShape Inflated(float d)
        {
            var s = this;
            s.Half += new N.Vector3(d);
            if (Kind != Box) s.Radius += d;
            return s;
        }

        // ---- bounds and closest points ----

        public void GetAabb(out N.Vector3 min, out N.Vector3 max)
        {
            if (Kind == Sphere) { min = Center - new N.Vector3(Radius); max = Center + new N.Vector3(Radius); return; }
            if (Kind == Capsule)
            {
                min = N.Vector3.Min(P0, P1) - new N.Vector3(Radius);
                max = N.Vector3.Max(P0, P1) + new N.Vector3(Radius);
                return;
            }
            N.Vector3 e = Abs(X) * Half.X + Abs(Y) * Half.Y + Abs(Z) * Half.Z;
            min = Center - e; max = Center + e;
        }

        public Bounds GetBounds()
        {
            GetAabb(out var min, out var max);
            return new Bounds(U((min + max) * 0.5f), U(max - min));
        }

        static N.Vector3 ClosestOnSegment(N.Vector3 a, N.Vector3 b, N.Vector3 p)
        {
            N.Vector3 ab = b - a;
            float l2 = ab.LengthSquared();
            if (l2 < 1e-12f) return a;
            float t = Math.Clamp(N.Vector3.Dot(p - a, ab) / l2, 0f, 1f);
            return a + ab * t;
        }

        N.Vector3 ClosestOnBox(N.Vector3 p)
        {
            N.Vector3 d = p - Center, q = Center;
            for (int i = 0; i < 3; i++)
            {
                N.Vector3 a = Axis(i);
                float h = HalfOf(i);
                q += a * Math.Clamp(N.Vector3.Dot(d, a), -h, h);
            }
            return q;
        }

        /// <summary>The point of the shape nearest to p (p itself when inside).</summary>
        public N.Vector3 ClosestPoint(N.Vector3 p)
        {
            if (Kind == Box) return ClosestOnBox(p);
            N.Vector3 c = Kind == Sphere ? Center : ClosestOnSegment(P0, P1, p);
            N.Vector3 d = p - c;
            float l = d.Length();
            if (l <= Radius) return p;
            return c + d * (Radius / l);
        }

        // ---- rays ----

        /// <summary>First hit of the ray o + t d (d unit, 0 &lt;= t &lt;= maxDist) with the surface; a ray starting inside misses, as in Unity.</summary>
        public bool Raycast(N.Vector3 o, N.Vector3 d, float maxDist, out float t, out N.Vector3 normal)
        {
            t = 0f; normal = N.Vector3.Zero;
            if (Kind == Box) return RayBox(o, d, maxDist, out t, out normal);
            if (Kind == Sphere)
            {
                if (!RaySphere(o, d, Center, Radius, out t) || t > maxDist) return false;
                normal = N.Vector3.Normalize(o + d * t - Center);
                return true;
            }
            // capsule: spheres at both ends and the cylinder between
            if (N.Vector3.DistanceSquared(ClosestOnSegment(P0, P1, o), o) < Radius * Radius) return false;
            float best = float.PositiveInfinity;
            if (RaySphere(o, d, P0, Radius, out float t0)) best = t0;
            if (RaySphere(o, d, P1, Radius, out float t1) && t1 < best) best = t1;
            N.Vector3 ba = P1 - P0;
            float baba = ba.LengthSquared();
            if (baba > 1e-12f)
            {
                N.Vector3 axis = ba / MathF.Sqrt(baba);
                N.Vector3 oa = o - P0;
                N.Vector3 dp = d - axis * N.Vector3.Dot(d, axis), op = oa - axis * N.Vector3.Dot(oa, axis);
                float a = dp.LengthSquared(), b = N.Vector3.Dot(dp, op), c = op.LengthSquared() - Radius * Radius;
                float disc = b * b - a * c;
                if (a > 1e-12f && disc >= 0f)
                {
                    float tc = (-b - MathF.Sqrt(disc)) / a;
                    float y = N.Vector3.Dot(oa + d * tc, axis);
                    if (tc >= 0f && y >= 0f && y * y <= baba && tc < best) best = tc;
                }
            }
            if (float.IsPositiveInfinity(best) || best > maxDist) return false;
            t = best;
            N.Vector3 hp = o + d * t;
            normal = N.Vector3.Normalize(hp - ClosestOnSegment(P0, P1, hp));
            return true;
        }

        static bool RaySphere(N.Vector3 o, N.Vector3 d, N.Vector3 c, float r, out float t)
        {
            t = 0f;
            N.Vector3 m = o - c;
            float cc = m.LengthSquared() - r * r;
            if (cc < 0f) return false;                           // starts inside
            float b = N.Vector3.Dot(m, d);
            if (b > 0f) return false;                            // pointing away
            float disc = b * b - cc;
            if (disc < 0f) return false;
            t = -b - MathF.Sqrt(disc);
            return true;
        }

        bool RayBox(N.Vector3 o, N.Vector3 d, float maxDist, out float t, out N.Vector3 normal)
        {
            t = 0f; normal = N.Vector3.Zero;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int face = -1; float faceSign = 0f;
            N.Vector3 p = o - Center;
            for (int i = 0; i < 3; i++)
            {
                N.Vector3 a = Axis(i);
                float h = HalfOf(i), e = N.Vector3.Dot(a, p), f = N.Vector3.Dot(a, d);
                if (Math.Abs(f) < 1e-9f)
                {
                    if (e < -h || e > h) return false;
                    continue;
                }
                float t1 = (-h - e) / f, t2 = (h - e) / f;
                float s = -1f;                                   // entering through the -h face
                if (t1 > t2) { (t1, t2) = (t2, t1); s = 1f; }
                if (t1 > tmin) { tmin = t1; face = i; faceSign = s; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (face < 0 || tmin < 0f || tmin > maxDist) return false;   // inside, behind or too far
            t = tmin;
            normal = Axis(face) * faceSign;
            return true;
        }

        /// <summary>Texture coordinate of a point on the surface: the box face's two in-plane coordinates from 0 to 1.</summary>
        public Vector2 FaceUV(N.Vector3 point, N.Vector3 normal)
        {
            if (Kind != Box) return Vector2.zero;
            N.Vector3 p = point - Center;
            float[] c = { N.Vector3.Dot(p, X), N.Vector3.Dot(p, Y), N.Vector3.Dot(p, Z) };
            float[] h = { Half.X, Half.Y, Half.Z };
            float[] n = { Math.Abs(N.Vector3.Dot(normal, X)), Math.Abs(N.Vector3.Dot(normal, Y)), Math.Abs(N.Vector3.Dot(normal, Z)) };
            // The coordinate comes from the point's place on the box face whose axis is most
            // aligned with the normal, not from the mesh's UVs as Unity's textureCoord does.
            // Because a mesh collider here is its bounds box, a hit at the centre of any face
            // gives (0.5, 0.5).
            int f = n[0] >= n[1] && n[0] >= n[2] ? 0 : n[1] >= n[2] ? 1 : 2;
            int u = f == 0 ? 2 : 0, v = f == 1 ? 2 : 1;
            float U01(int i) => h[i] > 0f ? Math.Clamp(c[i] / (2f * h[i]) + 0.5f, 0f, 1f) : 0.5f;
            return new Vector2(U01(u), U01(v));
        }

        // ---- overlap ----

        /// <summary>Whether the two shapes overlap (touching counts).</summary>
        public static bool Overlap(in PhysicsShape a, in PhysicsShape b)
        {
            if (a.Kind > b.Kind) return Overlap(b, a);             // now a.Kind <= b.Kind
            if (a.Kind == Box)
            {
                if (b.Kind == Box) return BoxBox(a, b);
                if (b.Kind == Sphere) return N.Vector3.DistanceSquared(a.ClosestOnBox(b.Center), b.Center) <= b.Radius * b.Radius;
                return SegmentBoxDistanceSq(b.P0, b.P1, a) <= b.Radius * b.Radius;
            }
            if (a.Kind == Sphere)
            {
                float r = a.Radius + b.Radius;
                N.Vector3 c = b.Kind == Sphere ? b.Center : ClosestOnSegment(b.P0, b.P1, a.Center);
                return N.Vector3.DistanceSquared(c, a.Center) <= r * r;
            }
            float rr = a.Radius + b.Radius;
            return SegmentSegmentDistanceSq(a.P0, a.P1, b.P0, b.P1) <= rr * rr;
        }

        static bool BoxBox(in PhysicsShape a, in PhysicsShape b)
        {
            N.Vector3 t = b.Center - a.Center;
            foreach (var l in SatAxes(a, b))
            {
                float ra = a.Project(l), rb = b.Project(l);
                if (Math.Abs(N.Vector3.Dot(t, l)) > ra + rb) return false;
            }
            return true;
        }

        float Project(N.Vector3 l) =>
            Math.Abs(N.Vector3.Dot(l, X)) * Half.X + Math.Abs(N.Vector3.Dot(l, Y)) * Half.Y + Math.Abs(N.Vector3.Dot(l, Z)) * Half.Z;

        static System.Collections.Generic.IEnumerable<N.Vector3> SatAxes(PhysicsShape a, PhysicsShape b)
        {
            for (int i = 0; i < 3; i++) yield return a.Axis(i);
            for (int i = 0; i < 3; i++) yield return b.Axis(i);
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                {
                    N.Vector3 c = N.Vector3.Cross(a.Axis(i), b.Axis(j));
                    float l = c.Length();
                    if (l > 1e-5f) yield return c / l;
                }
        }

        static float SegmentBoxDistanceSq(N.Vector3 p0, N.Vector3 p1, in PhysicsShape box)
        {
            // alternating projections between the two convex sets converge on their closest pair
            N.Vector3 s = ClosestOnSegment(p0, p1, box.Center), q = box.ClosestOnBox(s);
            for (int i = 0; i < 16; i++)
            {
                s = ClosestOnSegment(p0, p1, q);
                N.Vector3 q2 = box.ClosestOnBox(s);
                if (N.Vector3.DistanceSquared(q2, q) < 1e-12f) { q = q2; break; }
                q = q2;
            }
            return N.Vector3.DistanceSquared(s, q);
        }

        static float SegmentSegmentDistanceSq(N.Vector3 p1, N.Vector3 q1, N.Vector3 p2, N.Vector3 q2)
        {
            N.Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.LengthSquared(), e = d2.LengthSquared(), f = N.Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-12f && e <= 1e-12f) return r.LengthSquared();
            if (a <= 1e-12f) { s = 0f; t = Math.Clamp(f / e, 0f, 1f); }
            else
            {
                float c = N.Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                else
                {
                    float b = N.Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Math.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                    else if (t > 1f) { t = 1f; s = Math.Clamp((b - c) / a, 0f, 1f); }
                }
            }
            return N.Vector3.DistanceSquared(p1 + d1 * s, p2 + d2 * t);
        }

        // ---- sweeps ----

        /// <summary>
        /// Sweeps box `q` along unit `d` up to maxDist against this shape (spheres and capsules taken as
        /// their enclosing boxes). t is 0 when they overlap at the start; normal points back at the caster.
        /// </summary>
        public bool SweepBox(in PhysicsShape q, N.Vector3 d, float maxDist, out float t, out N.Vector3 normal)
        {
            t = 0f; normal = -d;
            PhysicsShape target = this;
            // A sphere is swept as a cube with sides of twice its radius, turned to the caster's
            // axes. A box passing near the sphere can therefore report a hit, or a shorter
            // distance, where Unity's BoxCast, which sweeps against the true sphere, reports none
            // or a longer one. Capsules are swept as their own enclosing box.
            if (Kind == Sphere) { target.X = q.X; target.Y = q.Y; target.Z = q.Z; }
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            N.Vector3 enterAxis = -d;
            N.Vector3 c0 = target.Center - q.Center;
            foreach (var l in SatAxes(q, target))
            {
                float r = q.Project(l) + target.Project(l), c = N.Vector3.Dot(c0, l), v = N.Vector3.Dot(d, l);
                if (Math.Abs(v) < 1e-9f)
                {
                    if (Math.Abs(c) > r) return false;
                    continue;
                }
                float t1 = (c - r) / v, t2 = (c + r) / v;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; enterAxis = c >= 0f ? -l : l; }
                if (t2 < exit) exit = t2;
                if (enter > exit) return false;
            }
            if (exit < 0f || enter > maxDist) return false;
            if (enter <= 0f) { t = 0f; normal = -d; return true; }
            t = enter; normal = enterAxis;
            return true;
        }
    }
}
