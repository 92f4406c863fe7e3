/*
 * Adds a fixed acceleration to the sibling PlatformerVelocity every physics step and leaves the
 * actual movement to that component. The required-component attribute keeps the velocity component
 * present for the lookup in Awake.
 */
using UnityEngine;

namespace TorvaLix
{
    // Sets PlatformerVelocity to be affected by constant gravity.
    [RequireComponent(typeof(PlatformerVelocity))]
    public class PlatformerConstantGravity : MonoBehaviour
    {
        [Tooltip("Gravity applied to the object, in units / sec^2.")]
        public Vector2 Gravity = new Vector2(0f, -300f);

        private PlatformerVelocity _velocity;

        protected void ConstructPlatformerConstantGravity()
        {
            _velocity = this.GetRequiredComponent<PlatformerVelocity>();
        }

        #region MonoBehaviour Functions
        protected virtual void Awake()
        {
            ConstructPlatformerConstantGravity();
        }

        protected virtual void Update()
        {
            // Timestep.UseFixedUpdatePhysics picks one of Update or FixedUpdate to run DoUpdate,
            // so gravity is applied once per step.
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
            _velocity.Velocity += Gravity * Time.deltaTime;
        }
    }
}
