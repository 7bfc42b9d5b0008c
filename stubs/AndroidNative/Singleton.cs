// Stand-in for Stan's Assets SA.Common.Pattern.Singleton<T> (a MonoBehaviour made on first use, kept across scenes).
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                }
                return _instance;
            }
        }

        protected static bool HasInstance
        {
            get { return _instance != null; }
        }
    }
}
