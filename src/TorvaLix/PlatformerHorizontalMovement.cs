/*
 * Moves its object left or right through PlatformerPhysics at a constant speed while one direction
 * button is held, reading input either through InputManager or directly as Unity key names.
 */
using UnityEngine;

namespace TorvaLix
{
    public class PlatformerHorizontalMovement : MonoBehaviour
    {
        public float Speed = 50f;
        public string LeftButtonName = "left";
        public string RightButtonName = "right";
        public bool UseInputManager = true;

        private PlatformerPhysics _physics;

        protected virtual void ConstructPlatformerHorizontalMovement()
        {
            _physics = this.GetRequiredComponent<PlatformerPhysics>();
        }

        protected virtual void Awake()
        {
            ConstructPlatformerHorizontalMovement();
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
            // When UseInputManager is false, the button names go to Input.GetKey, so they must be
            // valid Unity key names like the defaults.
            bool left = UseInputManager ? InputManager.Check(LeftButtonName) : Input.GetKey(LeftButtonName);
            bool right = UseInputManager ? InputManager.Check(RightButtonName) : Input.GetKey(RightButtonName);

            // Holding both buttons or neither moves nothing; otherwise the step is Speed times
            // frame time, e.g. 50 * 0.02 = 1 unit.
            if (left && !right)
            {
                _physics.TryMove(Direction4.Left, Speed * Time.deltaTime);
            }
            else if (right && !left)
            {
                _physics.TryMove(Direction4.Right, Speed * Time.deltaTime);
            }
        }
    }
}
