/*
 * Starts jumps by setting the upward velocity of PlatformerVelocity and counts them, allowing
 * JumpCount jumps before PlatformerPhysics reports the object grounded again.
 */
using UnityEngine;

namespace TorvaLix
{
    // Allows a PlatformerVelocity to execute a jump.
    [RequireComponent(typeof(PlatformerVelocity))]
    [RequireComponent(typeof(PlatformerPhysics))]
    public class PlatformerJump : MonoBehaviour
    {
        public IntEvent JumpEvent;

        public string ButtonName = "up";
        public float Speed = 75f;
        public int JumpCount = 1;

        PlatformerVelocity _velocity;
        PlatformerPhysics _physics;

        int _currentJump;

        protected virtual void ConstructPlatformerJump()
        {
            _velocity = this.GetRequiredComponent<PlatformerVelocity>();
            _physics = this.GetRequiredComponent<PlatformerPhysics>();
        }

        #region MonoBehaviour Functions
        protected virtual void Awake()
        {
            ConstructPlatformerJump();
        }

        protected virtual void Update()
        {
            if (!Timestep.UseFixedUpdatePhysics)
                DoUpdate();

            // The button check runs every Update whatever the timestep mode; only the grounded
            // reset in DoUpdate follows Timestep.UseFixedUpdatePhysics.
            if (InputManager.Pressed(ButtonName) == true && CanJump())
            {
                Jump();
            }
        }

        protected virtual void FixedUpdate()
        {
            if (Timestep.UseFixedUpdatePhysics)
                DoUpdate();
        }
        #endregion

        void DoUpdate()
        {
            // Touching ground resets the counter, so with JumpCount 2 the object can jump once
            // from the ground and once more in the air.
            if (_physics.IsGrounded())
                _currentJump = 0;
        }

        bool CanJump()
        {
            return _currentJump < JumpCount;
        }

        void Jump()
        {
            // This overwrites rather than adds, so a mid-air jump replaces any falling speed with
            // Speed. The event receives the jump's number, which is 1 for the first.
            _velocity.Velocity.y = Speed;

            ++_currentJump;

            JumpEvent.Invoke(_currentJump);
        }
    }
}
