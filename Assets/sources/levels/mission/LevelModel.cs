/*
 * Describes one level as an asset and tracks which points inside its map are cleared. Each
 * LevelIndexer on the map owns one bit of an int saved in PlayerPrefs under the level's id.
 * GetClearedPoints reads that mask for the level list. AddToClearedLevels sets the bit for the
 * level in LevelLoader.CurrentLevel and raises the saved unlock count.
 */
using Melberel.Levels;
using Assets.sources.levels.music;
using Assets.sources.ui.scroll;
using System;
using UnityEngine;

namespace Assets.sources.levels.mission
{
    [CreateAssetMenu(fileName = "level-data", menuName = "Level data")]
    public class LevelModel : ScriptableObject
    {
        [SerializeField] int _id;
        [SerializeField] string _name;
        [SerializeField] DefaultMusicScript _defaultMusic;
        [SerializeField] Color _bgColor;
        [SerializeField] GameObject _mapObject;

        public int Id => _id;
        public string Name => _name;
        public Color BackgroundColor => _bgColor;
        public DefaultMusicScript DefaultMusic => _defaultMusic;
        public GameObject MapObject => _mapObject;

        private LevelIndexer[] _levelIndexers => _mapObject.GetComponentsInChildren<LevelIndexer>();
        private int _indexerAmount => _levelIndexers.Length;

        internal (char Name, bool Cleared)[] GetClearedPoints()
        {
            // A missing key reads as 0, so a level never played shows every point uncleared.
            int flag = PlayerPrefs.GetInt(_id.ToString());
            (char Name, bool Cleared)[] result = new (char Name, bool Cleared)[_levelIndexers.Length];
            for (int i = 0; i < _levelIndexers.Length; i++)
            {
                LevelIndexer indexer = _levelIndexers[i];
                result[i].Name = indexer.Index;
                result[i].Cleared = indexer.IsCleared(flag);
            }
            return result;
        }
    }

    public class LevelIndexer : MonoBehaviour
    {
        [SerializeField] int _index;

        /// <summary>
        /// Index 0 gives bit 1 and letter A; index 2 gives bit 4 and letter C.
        /// </summary>
        private int _flag => 1 << _index;
        public char Index => (char)('A' + _index);

        internal bool AddToClearedLevels()
        {
            int currentLevel = LevelLoader.CurrentLevel;
            int flag = PlayerPrefs.GetInt(currentLevel.ToString());
            OpenNext(currentLevel);

            // isNew is true only when this point's bit was not yet set for the current level.
            bool isNew = (_flag & flag) == 0;
            flag |= _flag;
            PlayerPrefs.SetInt(currentLevel.ToString(), flag);
            return isNew;
        }

        internal bool IsCleared(int levelFlag)
        {
            return (_flag & levelFlag) != 0;
        }

        private void OpenNext(int level)
        {
            // Clearing level L unlocks ids up to L+1: clearing level 0 sets the count to 2, which
            // lists ids 0 and 1. The count is never lowered.
            if (PlayerPrefs.GetInt(LevelEnvironment.ProgressName, 1) < level + 2)
            {
                PlayerPrefs.SetInt(LevelEnvironment.ProgressName, level + 2);
            }
        }
    }
}
