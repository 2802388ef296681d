using System.Reflection;
using UnityEngine;

namespace engine.unity
{
    /// <summary>
    /// Component singleton. Get finds the scene's instance or creates one: from the prefab at T's
    /// static PathToPrefabInstance when T declares it, else on a new GameObject; then calls Init.
    /// </summary>
    public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;

        public static T Get
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>() ?? Create();
                    _instance.Init();
                }
                return _instance;
            }
        }

        private static T Create()
        {
            var pathProperty = typeof(T).GetProperty("PathToPrefabInstance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
            if (pathProperty == null)
            {
                return new GameObject(typeof(T).Name).AddComponent<T>();
            }
            var prefab = (GameObject)Resources.Load((string)pathProperty.GetValue(null));
            var go = Instantiate(prefab);
            go.name = typeof(T).Name;
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>
        /// Starts the instance as an app-wide service: it exists from now on and survives scene loads.
        /// </summary>
        public void StartWorking()
        {
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// Called once when Get makes the instance known.
        /// </summary>
        protected virtual void Init()
        {
        }
    }
}
