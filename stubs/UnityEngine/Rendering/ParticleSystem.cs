// Stand-in for UnityEngine.ParticleSystem (Unity engine): modules held; particles are emitted, moved and expire with the player loop (no rendering); with the collision module on they hit the world's solid colliders and send OnParticleCollision.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private static readonly HashSet<ParticleSystem> s_Live = new HashSet<ParticleSystem>();

        // Module settings (the module structs read and write these).
        internal float m_Duration = 5f;
        internal bool m_Loop = true;
        internal bool m_PlayOnAwake = true;
        internal MinMaxCurve m_StartLifetime = 5f;
        internal MinMaxCurve m_StartSpeed = 5f;
        internal MinMaxCurve m_StartSize = 1f;
        internal MinMaxGradient m_StartColor = Color.white;
        internal MinMaxCurve m_GravityModifier;
        internal float m_SimulationSpeed = 1f;
        internal ParticleSystemSimulationSpace m_SimulationSpace;
        internal int m_MaxParticles = 1000;
        internal bool m_UseUnscaledTime;
        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_RateOverTime = 10f;
        internal bool m_ShapeEnabled = true;
        internal float m_Radius = 1f;
        internal Vector3 m_ShapePosition;
        internal Vector3 m_ShapeRotation;
        internal Vector3 m_ShapeScale = Vector3.one;
        internal bool m_CollisionEnabled;
        internal bool m_SendCollisionMessages;
        internal float m_LifetimeLoss;

        [System.NonSerialized] private readonly List<Particle> m_Particles = new List<Particle>();
        // The collisions of the last step, by the object hit (GetCollisionEvents reads them).
        [System.NonSerialized] internal readonly Dictionary<GameObject, List<ParticleCollisionEvent>> m_Collisions = new Dictionary<GameObject, List<ParticleCollisionEvent>>();
        [System.NonSerialized] private bool m_Playing;
        [System.NonSerialized] private bool m_Paused;
        [System.NonSerialized] private bool m_Touched;
        [System.NonSerialized] private float m_Time;
        [System.NonSerialized] private float m_EmitDebt;
        private uint m_Seed = 1;

        static ParticleSystem()
        {
            Engine.Ticked += Tick;
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        public bool isPlaying { get { Wake(); return m_Playing && !m_Paused; } }
        public bool isStopped { get { Wake(); return !m_Playing && !m_Paused && m_Particles.Count == 0; } }
        public int particleCount { get { return m_Particles.Count; } }

        public float time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        // Unity starts a system that plays on awake when its object comes alive; here that happens
        // the first time the system is looked at or ticked while active, unless it was already told what to do.
        private void Wake()
        {
            if (m_Touched) return;
            if (gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
            m_Touched = true;
            s_Live.Add(this);
            if (m_PlayOnAwake) StartPlaying();
        }

        protected internal override void OnComponentAdded()
        {
            base.OnComponentAdded();
            s_Live.Add(this);
        }

        protected internal override void OnComponentRemoved()
        {
            base.OnComponentRemoved();
            s_Live.Remove(this);
        }

        private IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            if (!withChildren) return new[] { this };
            return GetComponentsInChildren<ParticleSystem>(true);
        }

        private void StartPlaying()
        {
            if (!m_Playing || m_Paused)
            {
                if (!m_Paused) m_Time = 0f;
                m_Playing = true;
                m_Paused = false;
            }
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.m_Touched = true;
                s_Live.Add(ps);
                ps.StartPlaying();
            }
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.m_Touched = true;
                ps.m_Playing = false;
                ps.m_Paused = false;
                ps.m_Time = 0f;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.m_Particles.Clear();
            }
        }

        // Runs the system on by t seconds and leaves it paused, as Unity does.
        public void Simulate(float t) { Simulate(t, true, true, true); }

        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            foreach (var ps in Systems(withChildren))
            {
                ps.m_Touched = true;
                s_Live.Add(ps);
                if (restart)
                {
                    ps.m_Particles.Clear();
                    ps.m_Time = 0f;
                }
                ps.m_Playing = true;
                ps.m_Paused = false;
                // fixedTimeStep is ignored: the time always runs in steps of 0.02 seconds, with a
                // shorter last step (t = 0.05 runs 0.02, 0.02 and about 0.01). Unity steps by
                // Time.fixedDeltaTime only when fixedTimeStep is true.
                const float step = 0.02f;
                for (float left = t; left > 0f; left -= step) ps.Advance(left < step ? left : step);
                if (ps.m_Playing) ps.m_Paused = true;
            }
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++) m_Particles.Add(NewParticle());
        }

        public int GetParticles(Particle[] particles)
        {
            if (particles == null) return 0;
            int n = System.Math.Min(particles.Length, m_Particles.Count);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles.Clear();
            for (int i = 0; i < size && particles != null && i < particles.Length; i++)
                if (particles[i].remainingLifetime > 0f) m_Particles.Add(particles[i]);
        }

        /// <summary>
        /// Each system has its own generator, starting from seed 1, so the same calls give the same
        /// lifetimes, speeds and sizes on every run. Unity by default picks a fresh random seed
        /// whenever a system plays.
        /// </summary>
        private float Random01()
        {
            m_Seed = m_Seed * 1664525u + 1013904223u;
            return (m_Seed >> 8) / 16777216f;
        }

        /// <summary>
        /// Every particle starts at the system's position (world simulation) or at zero (local
        /// simulation) and moves along the transform's forward axis. The shape module's radius,
        /// position, rotation and scale are stored but never read here, whereas Unity spreads
        /// particles over that shape and aims them by it.
        /// </summary>
        private Particle NewParticle()
        {
            float life = m_StartLifetime.Sample(Random01());
            Transform t = transform;
            Vector3 dir = t != null ? t.forward : Vector3.forward;
            return new Particle
            {
                position = m_SimulationSpace == ParticleSystemSimulationSpace.World && t != null ? t.position : Vector3.zero,
                velocity = dir * m_StartSpeed.Sample(Random01()),
                startLifetime = life,
                remainingLifetime = life,
                startSize = m_StartSize.Sample(Random01()),
                startColor = m_StartColor.color,
                randomSeed = m_Seed,
            };
        }

        private void Advance(float dt)
        {
            dt *= m_SimulationSpeed;
            if (dt <= 0f) return;
            // Gravity takes one value for every particle. For two constants it is their midpoint
            // (min 0, max 2 gives 1), and in curve modes it is read at time 0. Unity picks the
            // value per particle and reads curves over the system's duration.
            Vector3 gravity = Physics.gravity * m_GravityModifier.Sample(0.5f);
            m_Collisions.Clear();
            // Particles age, move and collide here even while the system is paused (as Simulate
            // leaves it); only emission and the clock stop. Unity freezes a paused system's
            // particles.
            for (int i = m_Particles.Count - 1; i >= 0; i--)
            {
                Particle p = m_Particles[i];
                p.remainingLifetime -= dt;
                if (p.remainingLifetime <= 0f)
                {
                    m_Particles.RemoveAt(i);
                    continue;
                }
                p.velocity += gravity * dt;
                Vector3 from = p.position;
                p.position += p.velocity * dt;
                if (m_CollisionEnabled && Collide(ref p, from) && p.remainingLifetime <= 0f)
                {
                    m_Particles.RemoveAt(i);
                    continue;
                }
                m_Particles[i] = p;
            }
            if (m_SendCollisionMessages && m_Collisions.Count > 0)
            {
                // Both sides hear of it: the system's scripts with the object hit, the object's with the system.
                foreach (GameObject hit in new List<GameObject>(m_Collisions.Keys))
                {
                    if (hit == null || gameObject == null) continue;
                    Messages.Send(gameObject, "OnParticleCollision", hit);
                    if (hit != null && gameObject != null) Messages.Send(hit, "OnParticleCollision", gameObject);
                }
            }
            if (!m_Playing || m_Paused) return;
            m_Time += dt;
            if (!m_Loop && m_Time >= m_Duration)
            {
                m_Playing = false;
                m_Time = m_Duration;
                return;
            }
            if (m_Loop && m_Duration > 0f && m_Time >= m_Duration) m_Time %= m_Duration;
            if (!m_EmissionEnabled) return;
            m_EmitDebt += m_RateOverTime.Sample(Random01()) * dt;
            int count = (int)m_EmitDebt;
            m_EmitDebt -= count;
            Emit(count);
        }

        // A particle's move from `from` that crosses a solid collider (of any layer) stops at it: it bounces off
        // and loses lifetime; the hit is kept as a collision event of the object hit.
        private bool Collide(ref Particle p, Vector3 from)
        {
            bool world = m_SimulationSpace == ParticleSystemSimulationSpace.World || transform == null;
            Vector3 a = world ? from : transform.TransformPoint(from);
            Vector3 b = world ? p.position : transform.TransformPoint(p.position);
            Vector3 step = b - a;
            float length = step.magnitude;
            RaycastHit hit;
            if (length <= 0f || !Physics.Raycast(a, step / length, out hit, length, ~0, QueryTriggerInteraction.Ignore))
                return false;
            List<ParticleCollisionEvent> events;
            GameObject other = hit.collider.gameObject;
            if (!m_Collisions.TryGetValue(other, out events)) m_Collisions[other] = events = new List<ParticleCollisionEvent>();
            events.Add(new ParticleCollisionEvent { m_Intersection = hit.point, m_Normal = hit.normal, m_Velocity = p.velocity, m_ColliderComponent = hit.collider });
            p.position = world ? hit.point : transform.InverseTransformPoint(hit.point);
            p.velocity = Vector3.Reflect(p.velocity, hit.normal);
            p.remainingLifetime -= p.startLifetime * m_LifetimeLoss;
            return true;
        }

        private static void Tick(float deltaTime)
        {
            if (s_Live.Count == 0) return;
            foreach (var ps in new List<ParticleSystem>(s_Live))
            {
                if (ps == null) { s_Live.Remove(ps); continue; }
                ps.Wake();
                if (ps.gameObject == null || ps.gameObject.isAsset || !ps.gameObject.activeInHierarchy) continue;
                ps.Advance(ps.m_UseUnscaledTime ? Time.unscaledDeltaTime : deltaTime);
            }
        }

        // ---- nested types ----

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public float rotation { get; set; }
            public uint randomSeed { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMin = constant;
                constantMax = constant;
                curveMultiplier = 1f;
                curveMin = null;
                curveMax = null;
            }

            public MinMaxCurve(float min, float max)
            {
                mode = ParticleSystemCurveMode.TwoConstants;
                constantMin = min;
                constantMax = max;
                curveMultiplier = 1f;
                curveMin = null;
                curveMax = null;
            }

            public ParticleSystemCurveMode mode { get; set; }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }

            // The multiplier a script sees: the constant (or the curve's scale).
            internal float Multiplier
            {
                get { return mode == ParticleSystemCurveMode.Constant || mode == ParticleSystemCurveMode.TwoConstants ? constantMax : curveMultiplier; }
            }

            internal MinMaxCurve WithMultiplier(float value)
            {
                MinMaxCurve c = this;
                if (mode == ParticleSystemCurveMode.Constant) { c.constantMin = value; c.constantMax = value; }
                else if (mode == ParticleSystemCurveMode.TwoConstants)
                {
                    float ratio = constantMax != 0f ? constantMin / constantMax : 1f;
                    c.constantMax = value;
                    c.constantMin = value * ratio;
                }
                else c.curveMultiplier = value;
                return c;
            }

            public float Evaluate(float time, float lerpFactor)
            {
                switch (mode)
                {
                    case ParticleSystemCurveMode.TwoConstants:
                        return Mathf.Lerp(constantMin, constantMax, lerpFactor);
                    case ParticleSystemCurveMode.Curve:
                        return curveMax != null ? curveMax.Evaluate(time) * curveMultiplier : curveMultiplier;
                    case ParticleSystemCurveMode.TwoCurves:
                        return Mathf.Lerp(curveMin != null ? curveMin.Evaluate(time) : 0f, curveMax != null ? curveMax.Evaluate(time) : 0f, lerpFactor) * curveMultiplier;
                    default:
                        return constantMax;
                }
            }

            internal float Sample(float random) { return Evaluate(0f, random); }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                mode = ParticleSystemGradientMode.Color;
                colorMin = color;
                colorMax = color;
            }

            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; colorMin = value; } }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration { get { return m_System.m_Duration; } set { m_System.m_Duration = value; } }
            public bool loop { get { return m_System.m_Loop; } set { m_System.m_Loop = value; } }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public float startLifetimeMultiplier { get { return m_System.m_StartLifetime.Multiplier; } set { m_System.m_StartLifetime = m_System.m_StartLifetime.WithMultiplier(value); } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public float startSpeedMultiplier { get { return m_System.m_StartSpeed.Multiplier; } set { m_System.m_StartSpeed = m_System.m_StartSpeed.WithMultiplier(value); } }
            public float gravityModifierMultiplier { get { return m_System.m_GravityModifier.Multiplier; } set { m_System.m_GravityModifier = m_System.m_GravityModifier.WithMultiplier(value); } }
            public float simulationSpeed { get { return m_System.m_SimulationSpeed; } set { m_System.m_SimulationSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return m_System.m_SimulationSpace; } set { m_System.m_SimulationSpace = value; } }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_EmissionEnabled; } set { m_System.m_EmissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return m_System.m_RateOverTime.Multiplier; } set { m_System.m_RateOverTime = m_System.m_RateOverTime.WithMultiplier(value); } }
        }

        public struct CollisionModule
        {
            private readonly ParticleSystem m_System;

            internal CollisionModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_CollisionEnabled; } set { m_System.m_CollisionEnabled = value; } }
            public bool sendCollisionMessages { get { return m_System.m_SendCollisionMessages; } set { m_System.m_SendCollisionMessages = value; } }
            public float lifetimeLossMultiplier { get { return m_System.m_LifetimeLoss; } set { m_System.m_LifetimeLoss = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system) { m_System = system; }

            public bool enabled { get { return m_System.m_ShapeEnabled; } set { m_System.m_ShapeEnabled = value; } }
            public float radius { get { return m_System.m_Radius; } set { m_System.m_Radius = value; } }
            public Vector3 position { get { return m_System.m_ShapePosition; } set { m_System.m_ShapePosition = value; } }
            public Vector3 rotation { get { return m_System.m_ShapeRotation; } set { m_System.m_ShapeRotation = value; } }
            public Vector3 scale { get { return m_System.m_ShapeScale; } set { m_System.m_ShapeScale = value; } }
        }
    }
}
