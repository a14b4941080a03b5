// Stand-in for Unity's UnityEngine.AndroidJavaObject (the engine is not here): there is no Android; calls answer default
// values, or another empty AndroidJavaObject when one is asked for, so a chain of calls finds nothing without failing.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Answer<T>();
        }

        public T Get<T>(string fieldName)
        {
            return Answer<T>();
        }

        public T GetStatic<T>(string fieldName)
        {
            return Answer<T>();
        }

        private static T Answer<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("");
            }
            return default(T);
        }
    }
}
