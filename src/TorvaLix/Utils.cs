using UnityEngine;

namespace TorvaLix
{
    public static class Utils
    {
        /// <summary>
        /// A new live copy, in the current scene, of the prefab that Resources holds at path.
        /// </summary>
        public static GameObject InstantiatePrefab(string path)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            Assert(prefab != null, "Missing prefab {0}", path);
            return Object.Instantiate(prefab);
        }

        public static T InstantiatePrefab<T>(string path)
        {
            return InstantiatePrefab(path).GetRequiredComponent<T>();
        }

        /// <summary>
        /// Reports a failed condition as an error and goes on.
        /// </summary>
        public static void Assert(bool condition, string format, params object[] args)
        {
            if (!condition)
                Debug.LogErrorFormat(format, args);
        }
    }
}
