using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorvaLix
{
    public static class Vector2Extension
    {
        public static float Angle(this Vector2 vector)
        {
            // Example: (0, -1) gives -90, which becomes 270. A zero vector gives 0.
            float angleInRadians = Mathf.Atan2(vector.y, vector.x);
            float angleInDegrees = angleInRadians * Mathf.Rad2Deg; // Goes from -180 to +180; +90 is north, 0 east, -90 south, +/-180 west
            return angleInDegrees.ModPositive(360); // ModPositive goes from 0 to 360; 90 is north, 0 east, 270 south, 180 west
        }
    }
}
