/*
 * Turns Velocity into movement through PlatformerPhysics each physics step, moving x before y.
 * When RespondToCollision is on, any velocity component whose achieved speed differs from the
 * requested one is replaced by the achieved speed, and CollisionX or CollisionY fires.
 */
using UnityEngine;
using UnityEngine.Events;

namespace TorvaLix
{
    // Allows an object to be "thrown" around by setting a velocity.
    [RequireComponent(typeof(PlatformerPhysics))]
    public class PlatformerVelocity : MonoBehaviour
    {
        public UnityEvent CollisionX;
        public UnityEvent CollisionY;

        [Tooltip("If true, Velocity gets reduced or reset when a movement-blocking collision occurs.")]
        public bool RespondToCollision = true;

        public float MinimumCollisionMagnitude = 0.01f;

        public Vector2 Velocity = new Vector2(0, 0);

        PlatformerPhysics _physics;

        protected void ConstructPlatformerVelocity()
        {
            _physics = this.GetRequiredComponent<PlatformerPhysics>();
        }

        protected virtual void Awake()
        {
            ConstructPlatformerVelocity();
        }

        protected virtual void Update()
        {
            if (!Timestep.UseFixedUpdatePhysics)
                DoUpdate();
        }

        protected virtual void FixedUpdate()
        {
            if (Timestep.UseFixedUpdatePhysics)
                DoUpdate();
        }

        void DoUpdate()
        {
            float dx = _physics.TryMoveX(Velocity.x * Time.deltaTime);
            float dy = _physics.TryMoveY(Velocity.y * Time.deltaTime);

            // The deltaTime check avoids dividing by zero when the frame has no elapsed time.
            if (RespondToCollision && Time.deltaTime > 0f)
            {
                // Example: Velocity.x 50 with a 0.02 s step requests 1 unit. If only 0.4 units
                // were moved, the achieved speed is 20, which differs by 30, so Velocity.x becomes
                // 20 and CollisionX fires.
                if (Mathf.Abs(dx / Time.deltaTime - Velocity.x) >= MinimumCollisionMagnitude)
                {
                    Velocity.x = dx / Time.deltaTime;
                    CollisionX.Invoke();
                }

                if (Mathf.Abs(dy / Time.deltaTime - Velocity.y) >= MinimumCollisionMagnitude)
                {
                    Velocity.y = dy / Time.deltaTime;
                    CollisionY.Invoke();
                }
            }
        }
    }
}
