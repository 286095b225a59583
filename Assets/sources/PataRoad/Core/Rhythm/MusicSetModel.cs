using UnityEngine;

namespace PataRoad.Core.Rhythm
{
    /// <summary>
    /// Indexes the clips of a set; MusicReader relies on this order.
    /// </summary>
    public enum MusicType
    {
        NoCombo,
        Combo,
        MiracleChance,
        Miracle
    }

    public class MusicSetModel
    {
        private readonly AudioClip[] _clips;

        public string Name { get; }

        private MusicSetModel(string name, AudioClip[] clips)
        {
            Name = name;
            _clips = clips;
        }

        public AudioClip GetClip(MusicType type) => _clips[(int)type];

        /// <summary>
        /// Null when any clip is missing.
        /// </summary>
        public static MusicSetModel ValidateAndCreate(string name, AudioClip noCombo, AudioClip combo, AudioClip miracleChance, AudioClip miracle)
        {
            if (noCombo == null || combo == null || miracleChance == null || miracle == null)
                return null;
            return new MusicSetModel(name, new[] { noCombo, combo, miracleChance, miracle });
        }
    }
}
