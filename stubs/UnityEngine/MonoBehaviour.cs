// Stand-in for Unity's UnityEngine.MonoBehaviour (the engine is not here): the frame loop calls Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy on it; coroutines run on it.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, StartCoroutine has no method-name overload here.
    /// </summary>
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
    }
}
