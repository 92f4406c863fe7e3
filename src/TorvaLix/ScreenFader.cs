/*
 * Drives a full-screen Image's alpha toward opaque or transparent through one shared instance.
 * FadeOut and FadeIn only set the direction and duration, and Update steps the alpha each frame.
 * Update deactivates the object once a fade-in reaches zero, which is why FadeOut reactivates it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TorvaLix
{
    public class ScreenFader : MonoBehaviour
    {
        private const float kDefaultDuration = 1f;
        private static readonly Color kDefaultColor = new Color(0f, 0f, 0f);

        [SerializeField]
        Image _image;

        bool _faderShowing;
        float _fadeDuration;

        private static ScreenFader _instance
        {
            get { return SingletonBehavior<ScreenFader>.Get("TorvaLix/ScreenFader"); }
        }

        public ScreenFader()
        {
        }

        public static void FadeOut(float duration = kDefaultDuration)
        {
            FadeOut(kDefaultColor, duration);
        }

        public static void FadeOut(Color color, float duration = kDefaultDuration)
        {
            _instance._faderShowing = true;
            _instance._fadeDuration = duration;
            // Only the colour changes here; the current alpha is kept, so a fade already in
            // progress continues from where it is.
            _instance._image.color = new Color(color.r, color.g, color.b, _instance._image.color.a);

            _instance.gameObject.SetActive(true);
        }

        public static void FadeIn(float duration = kDefaultDuration)
        {
            _instance._faderShowing = false;
            _instance._fadeDuration = duration;
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected void ConstructScreenFader()
        {
        }

        protected virtual void Awake()
        {
            ConstructScreenFader();
        }

        protected virtual void Update()
        {
            float currentAlpha = _image.color.a;
            // Once the image is transparent and no fade-out is requested, the fader hides itself
            // and stops updating.
            if (!_instance._faderShowing && currentAlpha <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            // Unscaled time lets fades run while timeScale is zero. Example: a 1 s duration with
            // 0.016 s frames steps alpha by 0.016, taking about 63 frames from clear to opaque.
            float deltaAlpha = Time.unscaledDeltaTime / _fadeDuration;
            currentAlpha += _faderShowing ? deltaAlpha : -deltaAlpha;
            currentAlpha = Mathf.Clamp01(currentAlpha);

            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, currentAlpha);
        }

        #endregion
    }
}
