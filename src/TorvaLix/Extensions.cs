using UnityEngine;

namespace TorvaLix
{
    public static class FloatExtension
    {
        /// <summary>
        /// The remainder in [0, modulus), e.g. -90 mod 360 gives 270.
        /// </summary>
        public static float ModPositive(this float value, float modulus)
        {
            // C# % keeps the dividend's sign, so -90 % 360 is -90; adding the modulus and
            // repeating % gives 270.
            return ((value % modulus) + modulus) % modulus;
        }
    }

    public static class TransformExtension
    {
        public static void SetPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.position;
            position.x = x;
            transform.position = position;
        }

        public static void SetLocalPositionX(this Transform transform, float x)
        {
            Vector3 position = transform.localPosition;
            position.x = x;
            transform.localPosition = position;
        }
    }
}
