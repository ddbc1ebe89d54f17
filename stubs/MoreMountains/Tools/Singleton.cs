// Stand-in for the More Mountains tools' Singleton<T>: one instance a type, found in the scene or made on demand.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class Singleton<T> : MonoBehaviour where T : Component
    {
        protected static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        _instance = obj.AddComponent<T>();
                    }
                }
                return _instance;
            }
        }

        /// <summary>True once an instance has registered in its Awake (so a singleton asking in its own Awake sees none).</summary>
        public static bool IsExist()
        {
            return _instance != null;
        }

        protected virtual void Awake()
        {
            _instance = this as T;
        }
    }
}
