using UnityEngine;

namespace TorvaLix
{
    // Collider that only blocks movement when moving downwards
    //   (like Megaman running through platforms).
    public class OneWayPlatformCollidable : MonoBehaviour, ICollidable
    {
        /// <summary>
        /// Only downward movement is blocked. Returning 0 caps the mover at the ray's hit distance,
        /// so it lands on top. Any other direction gets the full remaining distance and passes
        /// through.
        /// </summary>
        public float AllowedMovementInto(Transform transform, Direction4 direction, float collideDistance)
        {
            if (direction == Direction4.Down)
                return 0;
            else
                return collideDistance;
        }

        /// <summary>
        /// No reaction when something moves into this platform.
        /// </summary>
        public void MovementInto(Transform transform, Direction4 direction, float collideDistance)
        {
        }

        protected void ConstructOneWayPlatformCollidable()
        {
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected virtual void Awake()
        {
            ConstructOneWayPlatformCollidable();
        }
        #endregion
    }
}
