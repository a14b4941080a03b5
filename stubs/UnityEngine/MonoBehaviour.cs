// Stand-in for Unity's UnityEngine.MonoBehaviour (the engine is not here): the frame loop calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy on it; coroutines run on it.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by the frame loop.
        internal bool awoken;
        internal bool started;
        internal bool enableCalled;

        // Runs the routine now up to its first yield; null (as Unity) when the object is inactive.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!this.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + this.name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Coroutines.Stop(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }

        // Calls the named method (no arguments) after time seconds.
        public void Invoke(string methodName, float time)
        {
            Coroutine c = StartCoroutine(InvokeLater(methodName, time));
            if (c != null)
            {
                c.invokeName = methodName;
            }
        }

        public void CancelInvoke()
        {
            Coroutines.StopInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Coroutines.StopInvokes(this, methodName);
        }

        internal IEnumerator InvokeLater(string methodName, float time)
        {
            if (time > 0f)
            {
                yield return new WaitForSeconds(time);
            }
            else
            {
                yield return null;
            }
            Messages.Send(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
