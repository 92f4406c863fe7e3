using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TorvaLix
{
    public class SceneTransitioner : MonoBehaviour
    {
        private const float kDefaultDuration = 1f;
        private static readonly Color kDefaultColor = new Color(0f, 0f, 0f);

        private static SceneTransitioner _instance
        {
            get { return SingletonBehavior<SceneTransitioner>.Get("TorvaLix/SceneTransitioner"); }
        }

        public SceneTransitioner()
        {
        }

        public static void Transition(string sceneName, float duration = kDefaultDuration, bool fadeMusic = true)
        {
            Transition(sceneName, kDefaultColor, duration, fadeMusic);
        }

        public static void Transition(string sceneName, Color color, float duration = kDefaultDuration, bool fadeMusic = true)
        {
            // Stops any running transition first, so a second call restarts the fade and only the
            // last requested scene loads.
            _instance.StopAllCoroutines();
            _instance.StartCoroutine(TransitionRoutine(sceneName, color, duration, fadeMusic));
        }

        static IEnumerator TransitionRoutine(string sceneName, Color color, float duration, bool fadeMusic)
        {
            // Screen and music share one duration, so both finish as the wait below ends.
            ScreenFader.FadeOut(color, duration);

            if (fadeMusic && AudioManager.IsMusicPlaying())
                AudioManager.FadeMusic(duration);

            // Real time, so the transition still runs when timeScale is 0.
            yield return new WaitForSecondsRealtime(duration);

            // LoadScene takes effect on the next frame, so FadeIn is requested right away and the
            // fader clears over the new scene.
            SceneManager.LoadScene(sceneName);
            ScreenFader.FadeIn(duration);
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected void ConstructSceneTransitioner()
        {
        }

        protected virtual void Awake()
        {
            ConstructSceneTransitioner();
        }

        #endregion
    }
}
