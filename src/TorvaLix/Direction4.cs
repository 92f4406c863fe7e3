using UnityEngine;

namespace TorvaLix
{
    public enum Direction4
    {
        Up,
        Down,
        Left,
        Right
    }

    public static class Direction4Extension
    {
        public static Direction4 Opposite(this Direction4 direction)
        {
            switch (direction)
            {
                case Direction4.Up:
                    return Direction4.Down;
                case Direction4.Down:
                    return Direction4.Up;
                case Direction4.Left:
                    return Direction4.Right;
                // default stands for Right, and for any value outside the four, which also gives
                // Left.
                default:
                    return Direction4.Left;
            }
        }

        public static bool IsHorizontal(this Direction4 direction)
        {
            return direction == Direction4.Left || direction == Direction4.Right;
        }

        /// <summary>
        /// The world vector of that length pointing this way; Up is +y.
        /// </summary>
        public static Vector2 ToVector2(this Direction4 direction, float distance)
        {
            switch (direction)
            {
                case Direction4.Up:
                    return new Vector2(0, distance);
                case Direction4.Down:
                    return new Vector2(0, -distance);
                case Direction4.Left:
                    return new Vector2(-distance, 0);
                // default stands for Right and for any undefined value.
                default:
                    return new Vector2(distance, 0);
            }
        }
    }
}
