/*
 * Single shared state with no behaviour, which StateMachine.Awake installs so CurrentState has a
 * value before any ChangeState.
 */
using UnityEngine;

namespace TorvaLix
{
    // State used by default
    public class EmptyState : StateMachineState
    {
        public EmptyState()
        {
        }

        private static EmptyState _instance = new EmptyState();
        public static EmptyState Get()
        {
            return _instance;
        }
    }
}
