// Stand-in for Unity's AudioClip, AudioSource and AudioType (UnityEngine): no sound card, clips played are logged.
using System;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0,
        OGGVORBIS = 14,
        WAV = 20,
    }

    public class AudioClip : Object
    {
        private float[] _data;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                _data = new float[lengthSamples * channels],
            };
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, _data, offsetSamples * channels, Math.Min(data.Length, _data.Length - offsetSamples * channels));
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private bool _loop;
        private bool _paused;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public float time { get; set; }
        public bool isPlaying { get; private set; }

        public void Play()
        {
            if (isPlaying)
            {
                time = 0;
            }
            isPlaying = true;
            _paused = false;
            Host.Log($"play clip {_clip?.name}");
        }

        public void Pause()
        {
            _paused = isPlaying;
            if (isPlaying)
                Host.Log($"pause clip {_clip?.name}");
            isPlaying = false;
        }

        public void UnPause()
        {
            if (_paused)
                Host.Log($"resume clip {_clip?.name}");
            isPlaying |= _paused;
            _paused = false;
        }

        public void Stop()
        {
            if (isPlaying || _paused)
                Host.Log($"stop clip {_clip?.name}");
            isPlaying = false;
            _paused = false;
            time = 0;
        }

        private void Update()
        {
            if (!isPlaying || _clip == null)
            {
                return;
            }
            // Time advances here by each frame's unscaled delta, so it moves in frame steps, while
            // Unity's AudioSource.time follows the audio actually played.
            time += Time.unscaledDeltaTime;
            if (time >= _clip.length)
            {
                if (_loop)
                {
                    time %= _clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
