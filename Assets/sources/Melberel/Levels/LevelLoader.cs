/*
 * Builds a level in the gameplay scene. It instantiates the stored level's map prefab, tints the
 * background and starts the shared rhythm timer. When the timer raises its start event, it fires
 * the loaded event, runs the map's late setup and hands the music set to the music controller.
 * Level and music data live in static properties, so they outlive a scene reload. PassData stores
 * fresh data and plays at once, while MarkAsReload makes the next instance's Start replay the
 * stored data.
 */
using Melberel.Global;
using Assets.sources.levels.mission;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Melberel.Levels
{
    public class LevelLoader : MonoBehaviour
    {
        /// <summary>
        /// Get current level id.
        /// </summary>
        internal static int CurrentLevel { get => _levelModel == null ? -1 : _levelModel.Id; }
        private static LevelModel _levelModel { get; set; }
        private static MusicSetModel _musics { get; set; }
        private static bool _isReload { get; set; }

        [SerializeField] private RhythmCommand _rhythmCommand;
        [SerializeField] private MusicController _musicController;
        [SerializeField] private Transform _placeToLoad;
        [SerializeField] private UnityEvent _onLoaded;
        [SerializeField] private Image _backgroundImage;

        private void Start()
        {
            // PassData clears this flag, so a first load is started by PassData alone and not a
            // second time here.
            if (_isReload)
                StartPlaying();
        }

        /// <summary>
        /// Stores the level and music data and starts playing.
        /// </summary>
        internal void PassData(LevelModel levelModel, MusicSetModel model)
        {
            _levelModel = levelModel;
            _musics = model;
            _isReload = false;

            StartPlaying();
        }

        public void StartPlaying()
        {
            // Needs _levelModel set by an earlier PassData, since the map prefab is read from it.
            var map = Instantiate(_levelModel.MapObject, _placeToLoad);

            var mapInitializer = map.GetComponent<Assets.sources.levels.LoadedMapInitializer>();

            if (mapInitializer != null)
                mapInitializer.Init();

            _backgroundImage.color = _levelModel.BackgroundColor;

            RhythmTimer.Current.StartTimer();
            // The setup below waits until the timer raises OnStart. A null music set skips only
            // the music controller, after the loaded event and late init have already run.
            RhythmTimer.Current.OnStart.AddListener(() =>
            {
                _onLoaded.Invoke();

                if (mapInitializer != null)
                    mapInitializer.LateInit();

                if (_musics == null)
                    return;

                _musicController.Init(SoundPlayer.Current.MusicSource1, SoundPlayer.Current.MusicSource2, _musics);
            });
        }

        internal static void MarkAsReload() => _isReload = true;
    }

}
