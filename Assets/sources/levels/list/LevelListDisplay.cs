/*
 * Lists the levels the player has unlocked. On start, the first instance loads every LevelModel
 * asset labelled "Level" through Addressables into a static dictionary keyed by Id, and later
 * instances reuse it. It then keeps the ids below the saved progress count, hands them to the base
 * list display and fires _onStarted.
 */
using Assets.sources.levels.mission;
using Assets.sources.ui.scroll;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Assets.sources.levels.list
{
    public class LevelListDisplay : ListDisplay<LevelModel>
    {
        /// <summary>
        /// Static, so it outlives this component and stays null until a load completes; Add throws
        /// if two assets share an Id.
        /// </summary>
        private static Dictionary<int, LevelModel> _allLevels { get; set; }
        private static List<LevelModel> _currentLevels { get; } = new List<LevelModel>();
        [SerializeField] UnityEvent _onStarted;

        private void Start()
        {
            if (_allLevels == null)
            {
                Addressables.LoadAssetsAsync<LevelModel>(new List<string> { "Level" })
                    .Completed += Load;
            }
            else
            {
                LoadContent();
            }
        }

        private void Load(AsyncOperationHandle<IList<LevelModel>> obj)
        {
            // Two screens may start loading before either finishes; only the first completed load
            // fills the dictionary, and a later one lists from it.
            if (_allLevels != null)
            {
                LoadContent();
                return;
            }

            _allLevels = new Dictionary<int, LevelModel>();
            foreach (var i in obj.Result)
            {
                _allLevels.Add(i.Id, i);
            }

            LoadContent();
        }

        private void LoadContent()
        {
            // Progress is the count of unlocked levels; a missing or zero value is saved back as
            // 1, so level 0 is always listed.
            int progress = PlayerPrefs.GetInt(LevelEnvironment.ProgressName);
            if (progress < 1)
            {
                PlayerPrefs.SetInt(LevelEnvironment.ProgressName, 1);
                progress = 1;
            }
            _currentLevels.Clear();
            // Ids run from 0 to progress minus one; with progress 3, ids 0, 1 and 2 are listed
            // where assets exist, and gaps are skipped.
            for (int i = 0; i < progress; i++)
            {
                if (_allLevels.ContainsKey(i))
                {
                    _currentLevels.Add(_allLevels[i]);
                }
            }
            UpdateContents(_currentLevels);
            _onStarted.Invoke();
        }
    }
}
