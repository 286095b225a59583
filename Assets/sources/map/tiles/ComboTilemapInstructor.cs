/*
 * Shows or hides every ComboTileAnimator in the scene, including inactive ones, as one group. Init
 * must run before Show or Hide. _enabled stops repeated calls, and the frozen flag blocks only
 * Hide, so a frozen group stays visible until it is thawed.
 */
using UnityEngine;

namespace Assets.sources.map.tiles
{
    public class ComboTilemapInstructor : MonoBehaviour
    {
        private ComboTileAnimator[] _comboTiles;
        private bool _enabled;
        private bool _frozen;

        public void Init()
        {
            _comboTiles = FindObjectsOfType<ComboTileAnimator>(true);
        }
        
        public void SetFrozenStatus(bool frozen)
        {
            _frozen = frozen;
        }
        
        public void Thaw()
        {
            _frozen = false;
        }

        /// <summary>
        /// _enabled starts false, so the first Show runs and a Hide before any Show does nothing.
        /// </summary>
        public void Show()
        {
            if (_enabled)
                return;
            
            _enabled = true;
            foreach (var tilemap in _comboTiles)
                tilemap.ShowTiles();
        }

        public void Hide()
        {
            if (!_enabled || _frozen)
                return;
            
            _enabled = false;
            foreach (var tilemap in _comboTiles)
                tilemap.HideTiles();
        }
    }
}
