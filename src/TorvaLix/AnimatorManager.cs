using UnityEngine;

namespace TorvaLix
{
    // Plays states on the Animator beside it and remembers the state last played.
    [RequireComponent(typeof(Animator))]
    public class AnimatorManager : MonoBehaviour
    {
        public enum Transition
        {
            Restart,
            DontRepeat
        }

        private Animator _animator;

        /// <summary>
        /// The state last played, or null before the first Play.
        /// </summary>
        public string State { get; private set; }

        /// <summary>
        /// Starts the state from its beginning. DontRepeat leaves a state that is already playing
        /// alone.
        /// </summary>
        public void Play(string state, Transition transition)
        {
            if (transition == Transition.DontRepeat && state == State)
                return;

            State = state;
            _animator.Play(state, 0, 0);
        }

        /// <summary>
        /// Whether the current state has played through once.
        /// </summary>
        public bool IsDone()
        {
            return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1;
        }

        protected void ConstructAnimatorManager()
        {
            _animator = this.GetRequiredComponent<Animator>();
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected virtual void Awake()
        {
            ConstructAnimatorManager();
        }
        #endregion
    }
}
