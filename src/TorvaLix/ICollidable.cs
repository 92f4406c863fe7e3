using UnityEngine;

namespace TorvaLix
{
    /// <summary>
    /// How a collider answers a PlatformerPhysics body moving into it.
    /// </summary>
    public interface ICollidable
    {
        /// <summary>
        /// How much of collideDistance, the distance left past the hit, the mover may go on.
        /// </summary>
        float AllowedMovementInto(Transform transform, Direction4 direction, float collideDistance);

        void MovementInto(Transform transform, Direction4 direction, float collideDistance);
    }
}
