/*
 * Extension methods that fetch a component of type T from a GameObject, MonoBehaviour or
 * Transform; the last two forward to the GameObject version, which checks the result with
 * Utils.Assert before returning it.
 */
using UnityEngine;

namespace TorvaLix
{
    public static class GetRequiredComponentExtension
    {
        public static T GetRequiredComponent<T>(this GameObject gameObject)
        {
            T component = gameObject.GetComponent<T>();
            Utils.Assert(component != null, "Missing required component {0} for {1}", typeof(T), gameObject);
            return component;
        }

        public static T GetRequiredComponent<T>(this MonoBehaviour monoBehaviour)
        {
            return monoBehaviour.gameObject.GetRequiredComponent<T>();
        }

        public static T GetRequiredComponent<T>(this Transform transform)
        {
            return transform.gameObject.GetRequiredComponent<T>();
        }
    }
}
