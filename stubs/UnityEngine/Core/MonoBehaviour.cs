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

        public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, c => c.routine == routine);

        public void StopCoroutine(Coroutine routine) => Coroutines.Stop(this, c => c == routine);

        public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.methodName == methodName);

        public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => Invokes.Add(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) => Invokes.Add(this, methodName, time, repeatRate);

        public void CancelInvoke() => Invokes.Cancel(this, null);

        public void CancelInvoke(string methodName) => Invokes.Cancel(this, methodName);

        public bool IsInvoking() => Invokes.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Invokes.IsInvoking(this, methodName);
    }
}
