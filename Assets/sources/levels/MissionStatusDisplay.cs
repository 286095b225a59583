/*
 * Shows the end-of-level panel for the sender that finished the level. It titles the panel with
 * the sender's LevelIndexer index and prints the whole seconds since the scene loaded as hours,
 * minutes and seconds. It then reveals the panel, and shows the new mark only when registering the
 * level as cleared returns true.
 */
using System;
using Assets.sources.global.input;
using Assets.sources.levels;
using Assets.sources.levels.mission;
using Assets.sources.ui;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using EventSystem = UnityEngine.EventSystems.EventSystem;

namespace Assets.sources.levels
{
    public class MissionStatusDisplay : MonoBehaviour
    {
        [SerializeField] private TextUpdater _title;
        [SerializeField] private TextUpdater _content;
        [SerializeField] private GameObject _newMark;

        /// <summary>
        /// Show information on game end.
        /// </summary>
        public void UpdateStatus(Transform sender)
        {
            // The sender must carry a LevelIndexer, since its index and cleared state are read
            // from it.
            var indexer = sender.GetComponent<LevelIndexer>();
            _title.SetText($"Point [{indexer.Index}]");
            // Truncated to whole seconds, so 3725.8 seconds shows as 01:02:05.
            var timeSpan = TimeSpan.FromSeconds((int)Time.timeSinceLevelLoad);
            _content.SetText($"Playtime: {timeSpan:hh\\:mm\\:ss}");
            gameObject.SetActive(true);
            _newMark.SetActive(indexer.AddToClearedLevels());
        }

        private void EnableInput()
        {
            GetComponent<UIActionEventMap>().enabled = true;
        }
    }
}
