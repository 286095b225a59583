/*
 * Editor asset holding the name and four clips of a built-in theme, turned into a validated
 * MusicSetModel when Musics is first read.
 */
using PataRoad.Core.Rhythm;
using UnityEngine;

namespace Assets.sources.levels.music
{
    /// <summary>
    /// ScriptableObject that stores the audio clips of a default music theme.
    /// </summary>
    [CreateAssetMenu(fileName = "default-theme", menuName = "Music Theme")]
    public class DefaultMusicScript : ScriptableObject
    {
        [SerializeField] private string _name;
        [SerializeField] private AudioClip _noCombo;
        [SerializeField] private AudioClip _combo;
        [SerializeField] private AudioClip _miracleChance;
        [SerializeField] private AudioClip _miracle;

        private MusicSetModel _musics;

        public MusicSetModel Musics => LazyLoadModel();

        private MusicSetModel LazyLoadModel()
        {
            // A successful validation is kept and reused. A null result leaves the field null, so
            // the next access validates again.
            if(_musics == null)
            {
                _musics = MusicSetModel.ValidateAndCreate(_name, _noCombo, _combo, _miracleChance, _miracle);
            }
            return _musics;
        }
    }
}
