// Stand-in for UnityEngine.MonoBehaviour (Unity engine): a script driven by the player loop (Engine), with coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Player-loop state: Awake called, OnEnable called (and no OnDisable since), Start called / queued.
        internal bool awoken, live, started, startQueued;

        public static void print(object message) => Debug.Log(message);

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Messages.Call(this, methodName, value, true) as IEnumerator;
            if (routine == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);
    }
}
