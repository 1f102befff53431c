using UnityEngine;

namespace mygame.framework
{
    /// <summary>
    /// One component of T, kept on SingletonSave.singletonGameObject, which survives scene loads,
    /// so Unity calls its Update and it can run coroutines.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    if (SingletonSave.singletonGameObject == null)
                    {
                        SingletonSave.singletonGameObject = new GameObject("Singleton");
                        DontDestroyOnLoad(SingletonSave.singletonGameObject);
                    }
                    _instance = SingletonSave.singletonGameObject.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
