// Stand-in for UnityEngine.AI.NavMeshAgent (Unity engine): settings held; the agent walks straight to its destination at its speed (no obstacles, no off-mesh links).
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private static readonly HashSet<NavMeshAgent> s_Live = new HashSet<NavMeshAgent>();

        [System.NonSerialized] private Vector3 m_Destination;
        [System.NonSerialized] private bool m_HasPath;

        static NavMeshAgent()
        {
            Engine.Ticked += Tick;
        }

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public float baseOffset { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        public bool isOnOffMeshLink { get { return false; } }
        public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }

        public NavMeshPath path
        {
            get
            {
                var p = new NavMeshPath();
                if (m_HasPath) p.Set(new[] { transform.position, m_Destination });
                return p;
            }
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

        /// <summary>
        /// A false result here comes only from an inactive or disabled agent and nothing is logged;
        /// Unity also refuses an agent that is not on a NavMesh and logs an error.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            s_Live.Add(this);
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void Move(Vector3 offset)
        {
            // The offset is added to the position unchecked, where Unity's Move keeps the agent on
            // the NavMesh.
            transform.position += offset;
        }

        public void CompleteOffMeshLink() { }
        public void Resume() { isStopped = false; }

        private static void Tick(float deltaTime)
        {
            if (s_Live.Count == 0) return;
            foreach (var a in new List<NavMeshAgent>(s_Live))
            {
                if (a == null) { s_Live.Remove(a); continue; }
                if (a.m_HasPath && a.isActiveAndEnabled && !a.isStopped) a.Step(deltaTime);
            }
        }

        private void Step(float deltaTime)
        {
            Vector3 position = transform.position;
            Vector3 to = m_Destination - position;
            // Distance and motion are horizontal only, so the agent keeps its own height, where
            // Unity follows the NavMesh surface.
            to.y = 0f;
            float distance = to.magnitude;
            if (distance <= Mathf.Max(stoppingDistance, 0.0001f))
            {
                velocity = Vector3.zero;
                if (stoppingDistance <= 0f) m_HasPath = false;
                return;
            }
            float step = Mathf.Min(speed * deltaTime, distance - stoppingDistance);
            Vector3 dir = to / distance;
            // The agent is at full speed at once and, below, its facing snaps to the direction;
            // Unity's agent accelerates and turns at its angularSpeed.
            velocity = dir * speed;
            if (updatePosition) transform.position = position + dir * step;
            if (updateRotation && dir.sqrMagnitude > 0f) transform.rotation = Quaternion.LookRotation(dir);
        }
    }
}
