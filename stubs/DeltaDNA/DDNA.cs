// Stand-in for DeltaDNA.DDNA (deltaDNA SDK): the analytics service; an event recorded is kept in RecordedEvents for tests to read; nothing is sent.
using System.Collections.Generic;

namespace DeltaDNA
{
    public class DDNA : Singleton<DDNA>
    {
        readonly List<GameEvent> recorded = new List<GameEvent>();

        /// <summary>Every event recorded on this instance (a new instance after Engine.Reset starts empty).</summary>
        public IReadOnlyList<GameEvent> RecordedEvents => recorded;

        /// <summary>True once StartSDK was called.</summary>
        public bool HasStarted { get; private set; }

        /// <summary>Starts the service; no connection is made.</summary>
        public void StartSDK() => HasStarted = true;

        /// <summary>Keeps the event in RecordedEvents (whether or not the service was started).</summary>
        public void RecordEvent(GameEvent gameEvent)
        {
            if (gameEvent != null) recorded.Add(gameEvent);
        }
    }
}
