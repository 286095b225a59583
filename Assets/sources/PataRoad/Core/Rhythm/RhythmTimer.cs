using Melberel.Global;
using UnityEngine;
using UnityEngine.Events;

namespace PataRoad.Core.Rhythm
{
    /// <summary>
    /// Counts beats from scaled time once StartTimer is called. The first beat comes one beat
    /// length after StartTimer.
    /// </summary>
    public class RhythmTimer : MonoBehaviour
    {
        [SerializeField] private float _beatLength = 0.5f;
        [SerializeField] private UnityEvent _onTime;
        [SerializeField] private UnityEvent _onNext;
        [SerializeField] private UnityEvent _onStart;

        public static RhythmTimer Current { get; private set; }

        public UnityEvent OnTime => _onTime;
        /// <summary>
        /// Listeners run on the next beat only, then are removed.
        /// </summary>
        public UnityEvent OnNext => _onNext;
        public UnityEvent OnStart => _onStart;

        /// <summary>
        /// Index of the last beat: 0 for the first beat, -1 before it.
        /// </summary>
        internal int Count { get; private set; } = -1;
        /// <summary>
        /// Seconds since the last beat (or since StartTimer before the first beat).
        /// </summary>
        internal float Elapsed { get; private set; }
        internal float BeatLength => _beatLength;

        private bool _running;

        private void Awake()
        {
            Current = this;
        }

        public void StartTimer()
        {
            Count = -1;
            Elapsed = 0;
            _running = true;
        }

        private void Update()
        {
            if (!_running)
                return;

            Elapsed += Time.deltaTime;
            while (Elapsed >= _beatLength)
            {
                Elapsed -= _beatLength;
                Count++;

                // OnNext is cleared before OnTime runs, so listeners that OnTime adds wait for
                // the next beat.
                _onNext.Invoke();
                _onNext.RemoveAllListeners();
                _onTime.Invoke();

                if (Count == 0)
                {
                    _onStart.Invoke();
                    _onStart.RemoveAllListeners();
                }
            }
        }

        public static void PauseApplication()
        {
            Time.timeScale = 0;
            if (SoundPlayer.Current != null)
            {
                SoundPlayer.Current.MusicSource1.Pause();
                SoundPlayer.Current.MusicSource2.Pause();
            }
        }

        public static void ResumeApplication()
        {
            Time.timeScale = 1;
            if (SoundPlayer.Current != null)
            {
                SoundPlayer.Current.MusicSource1.UnPause();
                SoundPlayer.Current.MusicSource2.UnPause();
            }
        }
    }
}
