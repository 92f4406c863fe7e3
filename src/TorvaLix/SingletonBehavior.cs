using UnityEngine;

namespace TorvaLix
{
    public static class SingletonBehavior<T> where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>
        /// The one live instance, made from the prefab at prefabPath on first use and kept across
        /// scene loads.
        /// </summary>
        public static T Get(string prefabPath)
        {
            if (_instance == null)
            {
                _instance = Utils.InstantiatePrefab<T>(prefabPath);
                Object.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }
}
