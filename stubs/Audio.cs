// Stand-in for Unity's audio: there is no sound device, so each clip that starts playing prints one
// line such as "[audio] Sfx/pickup", and a playing source's position follows unscaled time.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public int frequency { get; set; } = 44100;
    }

    public class AudioSource : Behaviour
    {
        float _startTime;

        [field: SerializeField]
        public AudioClip clip { get; set; }

        [field: SerializeField]
        public float volume { get; set; } = 1;

        [field: SerializeField]
        public bool loop { get; set; }

        public bool isPlaying { get; private set; }

        public int timeSamples => isPlaying ? (int)((Time.unscaledTime - _startTime) * clip.frequency) : 0;

        public void Play()
        {
            isPlaying = clip != null;
            _startTime = Time.unscaledTime;
            Print(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            Print(clip);
        }

        static void Print(AudioClip clip)
        {
            if (clip != null)
                Console.WriteLine("[audio] " + clip.name);
        }
    }

    public static class AudioSettings
    {
        public static int outputSampleRate => 48000;

        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
        {
            bufferLength = 1024;
            numBuffers = 4;
        }
    }
}
