using UnityEngine;

namespace TorvaLix
{
    // Plays music and sounds loaded from Resources. Its object is kept across scene loads, so the
    // music goes on until it is faded or replaced.
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager _instance;

        private AudioSource _music;
        private AudioSource _sounds;

        private static AudioManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                    DontDestroyOnLoad(_instance.gameObject);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Music that is already playing goes on; a fade in progress is called off.
        /// </summary>
        public static void PlayMusic(string path, bool loop)
        {
            AudioSource music = Instance._music;
            AudioSourceFader fader = Instance.GetComponent<AudioSourceFader>();
            if (fader != null)
                fader.StopAllCoroutines();

            AudioClip clip = Resources.Load<AudioClip>(path);
            music.volume = 1f;
            music.loop = loop;
            if (music.isPlaying && music.clip == clip)
                return;

            music.clip = clip;
            music.Play();
        }

        public static void PlaySound(string path)
        {
            PlaySound(path, 1f);
        }

        public static void PlaySound(string path, float volume)
        {
            Instance._sounds.PlayOneShot(Resources.Load<AudioClip>(path), volume);
        }

        /// <summary>
        /// Fades the music out over duration real seconds, then stops it.
        /// </summary>
        public static void FadeMusic(float duration)
        {
            AudioSource music = Instance._music;
            AudioSourceFader.Fade(music, 0f, music.volume / duration, music.Stop);
        }

        public static bool IsMusicPlaying()
        {
            return Instance._music.isPlaying;
        }

        protected void ConstructAudioManager()
        {
            _music = gameObject.AddComponent<AudioSource>();
            _sounds = gameObject.AddComponent<AudioSource>();
        }

        #region MonoBehaviour Functions

        // NOTE: If you override this or any other MonoBehaviour function in a child class, be sure
        // to call the corresponding ConstructComponent() function (for Unity API calls like renderer, etc),
        // or your own ConstructYourComponent() function for any other field initialization you need.
        protected virtual void Awake()
        {
            ConstructAudioManager();
        }
        #endregion
    }
}
