/*
 * Carries the chosen level and music theme across a scene change. Prepare reads the current
 * selections from the two list displays and falls back to the level's default music when no theme
 * is chosen. It then keeps itself alive through the load of the gameplay scene. On the sceneLoaded
 * callback it hands both models to the LevelLoader found there, unsubscribes and destroys itself.
 * The called flag lets only the first successful Prepare start the load.
 */
using Melberel.Levels;
using Assets.sources.levels.list;
using Assets.sources.levels.mission;
using Assets.sources.levels.music;
using PataRoad.Core.Rhythm;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.sources.levels
{
    [DefaultExecutionOrder(int.MaxValue)]
    public class LevelData : MonoBehaviour
    {
        [SerializeField] private LevelListDisplay _levels;
        [SerializeField] private MusicThemeDisplay _display;

        private MusicSetModel _musicModel;
        private LevelModel _levelModel;
        private bool _called = false;

        public void Prepare()
        {
            var musicModel = _display.CurrentModel;
            var levelModel = _levels.CurrentModel;

            // default setting
            if (musicModel == null && levelModel != null)
            {
                musicModel = levelModel.DefaultMusic.Musics;
            }

            // Returns without loading if already prepared, or if either model is still missing
            // even after the default fallback.
            if (_called || musicModel == null || levelModel == null)
            {
                return;
            }

            _called = true;

            _musicModel = musicModel;
            _levelModel = levelModel;

            // Must outlive the scene change so SetData can still run when the new scene reports it
            // has loaded.
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += SetData;
            SceneManager.LoadScene("SampleScene");
        }

        private void SetData(Scene scene, LoadSceneMode mode)
        {
            var loader = FindObjectOfType<LevelLoader>();
            loader.PassData(_levelModel, _musicModel);
            // Unsubscribed because sceneLoaded is static and would otherwise call into this
            // destroyed object on later loads.
            SceneManager.sceneLoaded -= SetData;
            Destroy(gameObject);
        }
    }
}
