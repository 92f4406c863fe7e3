using System.Collections;
using UnityEngine;

namespace TorvaLix
{
    // Fades an AudioSource in unscaled time, so a fade still runs while Time.timeScale is 0.
    public class AudioSourceFader : MonoBehaviour
    {
        /// <summary>
        /// Moves the volume to targetVolume at speed volume units per real second, then calls
        /// onDone. A new fade on the same source replaces the one running.
        /// </summary>
        public static void Fade(AudioSource source, float targetVolume, float speed, System.Action onDone)
        {
            AudioSourceFader fader = source.GetComponent<AudioSourceFader>();
            if (fader == null)
                fader = source.gameObject.AddComponent<AudioSourceFader>();

            fader.StopAllCoroutines();
            fader.StartCoroutine(FadeRoutine(source, targetVolume, speed, onDone));
        }

        static IEnumerator FadeRoutine(AudioSource source, float targetVolume, float speed, System.Action onDone)
        {
            while (source.volume != targetVolume)
            {
                yield return null;
                source.volume = Mathf.MoveTowards(source.volume, targetVolume, speed * Time.unscaledDeltaTime);
            }

            if (onDone != null)
                onDone();
        }
    }
}
