using UnityEngine;
using UnityEngine.UI;

namespace TorvaLix
{
    public class ScreenFlash : MonoBehaviour
    {
        private const float kDefaultDuration = 1f;
        private static readonly Color kDefaultColor = new Color(1f, 1f, 1f, 1f);

        [SerializeField]
        Image _image;

        float _duration;

        public static ScreenFlash Create(float duration = kDefaultDuration)
        {
            return Create(kDefaultColor, duration);
        }

        public static ScreenFlash Create(Color color, float duration = kDefaultDuration)
        {
            // The flash lives on its own instance of the prefab and destroys itself once faded.
            GameObject gameObject = Utils.InstantiatePrefab("TorvaLix/ScreenFlash");

            ScreenFlash flash = gameObject.GetRequiredComponent<ScreenFlash>();
            flash.ConstructScreenFlash(color, duration);

            return flash;
        }

        public virtual void ConstructScreenFlash(Color color, float duration)
        {
            // Zero or negative durations fall back to 1 second. An instance never given a duration
            // fades out on its first frame.
            if (duration <= 0)
            {
                Debug.LogErrorFormat("Invalid duration {0} for ScreenFlash, using {1} instead", duration, kDefaultDuration);
                duration = kDefaultDuration;
            }

            // The color's alpha is the starting opacity. The default white starts fully opaque.
            _image.color = color;
            _duration = duration;
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected virtual void Update()
        {
            float currentAlpha = _image.color.a;

            // Example: duration 0.5 drops alpha by 2 per real second, so a flash starting at alpha
            // 1 lasts 0.5 s even while paused.
            float deltaAlpha = Time.unscaledDeltaTime / _duration;
            currentAlpha -= deltaAlpha;
            currentAlpha = Mathf.Clamp01(currentAlpha);

            _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, currentAlpha);

            if(currentAlpha <= 0)
                Destroy(gameObject);
        }

        #endregion
    }
}
