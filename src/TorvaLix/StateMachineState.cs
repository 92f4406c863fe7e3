/*
 * Base for states run by StateMachine, which assigns the StateMachine field before calling
 * OnStart, so _gameObject works from OnStart onward.
 */
using UnityEngine;

namespace TorvaLix
{
    public abstract class StateMachineState
    {
        public StateMachine StateMachine;

        protected StateMachineState()
        {
        }

        protected GameObject _gameObject
        {
            get { return StateMachine.gameObject; }
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        public virtual void OnEnd()
        {
        }

        /// <summary>
        /// Delegates to the owner, which ends this state before starting the next.
        /// </summary>
        protected void ChangeState(StateMachineState newState)
        {
            StateMachine.ChangeState(newState);
        }
    }
}
