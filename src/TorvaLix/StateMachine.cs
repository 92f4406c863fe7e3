using UnityEngine;

namespace TorvaLix
{
    // Runs the current StateMachineState, but parent MonoBehaviours can
    //   still run normal code in their Update functions which is separate
    //   from the state machine.
    public class StateMachine : MonoBehaviour
    {
        /// <summary>
        /// Never null after Awake, because it starts as the shared EmptyState.
        /// </summary>
        public StateMachineState CurrentState { get; private set; }

        public StateMachine()
        {
        }

        public void ChangeState(StateMachineState newState)
        {
            // The old state ends before the new one is wired in. The new state's StateMachine is
            // set before OnStart, so OnStart can use _gameObject.
            CurrentState.OnEnd();

            newState.StateMachine = this;
            CurrentState = newState;

            newState.OnStart();
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected void ConstructStateMachine()
        {
            // The EmptyState instance is shared, so its StateMachine field points to whichever
            // machine last switched to it.
            CurrentState = EmptyState.Get();
        }

        protected virtual void Awake()
        {
            ConstructStateMachine();
        }

        /// <summary>
        /// ChangeState before Awake fails, because CurrentState is still null.
        /// </summary>
        protected virtual void Update()
        {
            CurrentState.OnUpdate();
        }

        protected virtual void FixedUpdate()
        {
            CurrentState.OnFixedUpdate();
        }
        #endregion
    }
}
