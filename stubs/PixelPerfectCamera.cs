// Stand-in for Unity's 2D pixel-perfect camera package: the component's settings that PixelSnap
// reads, and the Vector3 xy() extension it calls.
namespace UnityEngine
{
    public class PixelPerfectCamera : MonoBehaviour
    {
        public bool retroSnap;
        public int assetsPixelsPerUnit = 100;
    }

    public static class Vector3Extensions
    {
        public static Vector2 xy(this Vector3 vector) => new Vector2(vector.x, vector.y);
    }
}
