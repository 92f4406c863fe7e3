using UnityEngine;

namespace TorvaLix
{
    // Used for a collider that has no ICollidable of its own: solid on every side.
    public class DefaultCollidable : ICollidable
    {
        /// <summary>
        /// One shared instance.
        /// </summary>
        private static DefaultCollidable _instance = new DefaultCollidable();
        public static DefaultCollidable Get()
        {
            return _instance;
        }

        public float AllowedMovementInto(Transform transform, Direction4 direction, float collideDistance)
        {
            return 0;
        }

        public void MovementInto(Transform transform, Direction4 direction, float collideDistance)
        {
        }
    }
}
