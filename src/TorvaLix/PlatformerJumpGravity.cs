/*
 * Applies one of two gravity vectors to PlatformerVelocity each physics step, depending on whether
 * the jump button is held. With the defaults, holding the button halves gravity, so upward speed
 * decays more slowly and the jump rises higher.
 */
using UnityEngine;

namespace TorvaLix
{
    // Allows gravity to vary when a button is depressed/held, allowing
    //  variable-height jumping.
    [RequireComponent(typeof(PlatformerVelocity))]
    public class PlatformerJumpGravity : MonoBehaviour
    {
        [Tooltip("Gravity applied to the object, in units / sec^2.")]
        public Vector2 ButtonUpGravity = new Vector2(0f, -300f);

        [Tooltip("Gravity applied to the object, in units / sec^2.")]
        public Vector2 ButtonDownGravity = new Vector2(0f, -150f);

        public string ButtonName = "up";

        private PlatformerVelocity _velocity;

        public Vector2 CurrentGravity()
        {
            // This is evaluated every step, so releasing the button mid-jump switches to the
            // stronger ButtonUpGravity at once.
            return InputManager.Check(ButtonName) ? ButtonDownGravity : ButtonUpGravity;
        }

        protected void ConstructPlatformerJumpGravity()
        {
            _velocity = this.GetRequiredComponent<PlatformerVelocity>();
        }

        #region MonoBehaviour Functions
        protected virtual void Awake()
        {
            ConstructPlatformerJumpGravity();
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
        #endregion

        private void DoUpdate()
        {
            // Example: with the button held and a 0.02 s step, velocity changes by (0, -150) *
            // 0.02 = (0, -3).
            _velocity.Velocity += CurrentGravity() * Time.deltaTime;
        }
    }
}
