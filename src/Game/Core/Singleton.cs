using Game.Main.Event;

namespace Game.Core
{
    /// <summary>
    /// 单例基类，第一次访问Instance时创建
    /// The base of the singletons: the instance is made the first time it is asked for; it can bind and fire events
    /// </summary>
    public class Singleton<T> : EventObject where T : new()
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new T();
                }
                return instance;
            }
        }
    }
}
