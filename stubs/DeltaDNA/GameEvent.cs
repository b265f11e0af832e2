// Stand-in for DeltaDNA.GameEvent (deltaDNA SDK): a named analytics event with its parameters.
using System.Collections.Generic;

namespace DeltaDNA
{
    public class GameEvent
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public GameEvent(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, object> Parameters => parameters;

        /// <summary>Adds or replaces a parameter.</summary>
        public GameEvent AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }
    }
}
