/*
 * Loads every DefaultMusicScript asset with the Music addressables label asynchronously. It then
 * fills the theme list with their music sets behind a leading null entry and raises the started
 * event.
 */
using Assets.sources.levels.music;
using Assets.sources.ui.scroll;
using PataRoad.Core.Rhythm;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.Events;

namespace Assets.sources.levels.music
{
    public class DefaultMusicLoader : MonoBehaviour
    {
        [SerializeField] private MusicThemeDisplay _updateTarget;
        [SerializeField] private UnityEvent _onStarted;

        private void Start()
        {
            Addressables.LoadAssetsAsync<DefaultMusicScript>(new List<string> { "Music" }, null, Addressables.MergeMode.None).Completed += OnCompleted;
        }

        private void OnCompleted(AsyncOperationHandle<IList<DefaultMusicScript>> obj)
        {
            var list = obj.Result.Select(scr => scr.Musics);

            // The leading null entry stands for the level's own music: the scroll element names it
            // Default, and LevelData replaces a null choice with the level's default.
            _updateTarget.UpdateContents(list.Prepend(null));

            _onStarted.Invoke();
        }
    }
}
