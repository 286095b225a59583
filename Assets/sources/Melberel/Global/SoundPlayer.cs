/*
 * Exposes the scene's two inspector-assigned music sources through the static Current, which Awake
 * sets, so RhythmTimer's pause and resume can reach them without a reference.
 */
using UnityEngine;

namespace Melberel.Global
{
    /// <summary>
    /// Holds the scene's two music sources.
    /// </summary>
    public class SoundPlayer : MonoBehaviour
    {
        [SerializeField] private AudioSource _musicSource1;
        [SerializeField] private AudioSource _musicSource2;

        public static SoundPlayer Current { get; private set; }

        public AudioSource MusicSource1 => _musicSource1;
        public AudioSource MusicSource2 => _musicSource2;

        private void Awake()
        {
            Current = this;
        }
    }
}
