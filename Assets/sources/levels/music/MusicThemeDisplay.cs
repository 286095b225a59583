/*
 * Theme list whose CurrentModel changes only when SetCurrentAsSelected stores GetCurrentModel's
 * result. Until then it is null, and LevelData falls back to the level's default music.
 */
using Assets.sources.ui.scroll;
using PataRoad.Core.Rhythm;
using UnityEngine;

namespace Assets.sources.levels.music
{
    public class MusicThemeDisplay : ListDisplay<MusicSetModel>
    {
        private MusicSetModel _currentModel;
        public override MusicSetModel CurrentModel => _currentModel;

        public void SetCurrentAsSelected()
        {
            _currentModel = GetCurrentModel();
        }
    }
}
