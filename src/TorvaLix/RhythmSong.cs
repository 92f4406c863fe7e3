/*
 * Tracks the playback position of an AudioSource in seconds and in beats for a fixed tempo. The
 * position advances with frame time and is snapped to the source's sample position when the two
 * drift apart. CurrentTime refreshes it at most once per unscaled frame, and Beat compares the
 * current position with the one from before the last refresh.
 */
using UnityEngine;

namespace TorvaLix
{
    public class RhythmSong
    {
        AudioSource _audioSource;

        float _inverseFrequency;
        float _audioLatency;

        float _currentTime;
        float _lastUpdateTime = -1;
        float _previousTime = -1;

        bool _debugMode = false;

        public float BeatsPerMinute { get; protected set; }
        public float BeatsPerSecond { get; protected set; }
        public float SecondsPerBeat { get; protected set; }

        public RhythmSong(AudioSource audioSource, float beatsPerMinute)
        {
            Utils.Assert(audioSource.clip != null, "Missing AudioClip for {0} - must have a clip loaded to create a RhythmSong!", audioSource);

            this._audioSource = audioSource;

            this.BeatsPerMinute = beatsPerMinute;
            this.BeatsPerSecond = beatsPerMinute / 60f;
            this.SecondsPerBeat = 60f / beatsPerMinute;

            // Seconds per sample, e.g. 1/44100 for a 44100 Hz clip, used to turn timeSamples into
            // seconds.
            this._inverseFrequency = 1f / audioSource.clip.frequency;

            int bufferLength, numBuffers;
            AudioSettings.GetDSPBufferSize(out bufferLength, out numBuffers); // "Block time with respect to buffer length and OutputRate" - Unity Docs

            this._audioLatency = (bufferLength * numBuffers) / (float)AudioSettings.outputSampleRate;
            this._audioLatency = 0f; // Not sure why this needs to be zero, but it does...
        }

        public void Fade(float speed = 1f)
        {
            if (!_audioSource.isPlaying)
            {
                Debug.LogWarningFormat("Ignoring Fade with speed {0}: Song is not playing!", speed);    
                return;
            }
            else
            {
                AudioSourceFader.Fade(_audioSource, 0f, speed, StopMusic);
            }
        }

        public void StopMusic()
        {
            _audioSource.Stop();
        }

        public void ToggleDebugMode(bool debug)
        {
            _debugMode = debug;
        }

        public float CurrentTime()
        {
            // Comparing against the unscaled timestamp of the last refresh keeps repeated calls in
            // one frame from advancing the clock twice.
            if (_lastUpdateTime != Time.unscaledTime)
                Update();

            // For some reason, _audioSource.time isn't updating as often as I'd like...
            return _currentTime;
        }

        void Update()
        {
            _lastUpdateTime = Time.unscaledTime;

            // While the source is stopped, both the clock and the previous position stay frozen.
            if (!_audioSource.isPlaying)
            {
                return;
            }

            _previousTime = _currentTime;
            _currentTime += Time.deltaTime;

            float estimatedTime = _audioSource.timeSamples * _inverseFrequency - _audioLatency;

            // Example with zero latency: a 44100 Hz clip at timeSamples 88200 gives 2.0 s. A
            // running clock at 2.06 drifts by 0.06 and is snapped to 2.0, while a clock at 2.03 is
            // kept.
            if (Mathf.Abs(_currentTime - estimatedTime) > 0.05f || _debugMode)
            {
                _currentTime = estimatedTime;
            }
        }

        public bool Beat()
        {
            // CurrentBeat must run first because it may refresh, which moves the old position into
            // _previousTime before that field is read. Example at 120 BPM: previous 0.45 s is beat
            // 0.9 and now 0.52 s is beat 1.04; the floors differ, so the result is true.
            float beatTimeNow = CurrentBeat();
            float beatTimeBefore = TimeToBeat(_previousTime);

            // If currently in a "higher" beat, we're on a beat
            return Mathf.FloorToInt(beatTimeBefore) != Mathf.FloorToInt(beatTimeNow);
        }

        public float CurrentBeat()
        {
            return TimeToBeat(CurrentTime());
        }

        public float TimeToBeat(float time)
        {
            return time * BeatsPerSecond;
        }

        public float BeatToTime(float beat)
        {
            return beat * SecondsPerBeat;
        }
    }
}
