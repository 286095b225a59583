/*
 * Tracks wear on breakable tiles, cell by cell, and serves each cell's current look.
 * InteractingRuleTile registers cells as check targets. While something other than an Attack
 * object touches the tilemap, each target cell is tested with a box overlap for Player-layer
 * colliders. A new step puts the cell at phase 0 and moves it up one phase, which paints
 * _phases[phase]. Reaching _phases.Length destroys the cell through the ComboTileAnimator, plays
 * the pooled effect, and queues it for cleanup. LoadTile lets the animator restore each cell's
 * current phase after a fade-in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Assets.sources.map.tiles
{
    public interface ITileLoader
    {
        TileBase LoadTile(Vector3Int position);
    }

    public class WeakTileLoader : MonoBehaviour, ITileLoader
    {
        [SerializeField] private TileBase[] _phases;

        /// <summary>
        /// Maps each stepped cell to its wear phase, which is an index into _phases.
        /// </summary>
        protected readonly Dictionary<Vector3Int, int> _weakTiles = new Dictionary<Vector3Int, int>();
        private readonly List<Vector3Int> _checkTarget = new List<Vector3Int>();
        protected readonly List<Vector3Int> _currentStay = new List<Vector3Int>();
        protected readonly List<Vector3Int> _deletionCandidate = new List<Vector3Int>();
        /// <summary>
        /// Destroyed cells stay in this list, so they are skipped by checks and are never tracked
        /// again.
        /// </summary>
        protected readonly List<Vector3Int> _deleted = new List<Vector3Int>();

        private Tilemap _tilemap;
        protected ComboTileAnimator _tileAnimator;
        private Vector2 _halfCellSize;
        private Vector2 _offset;
        private LayerMask _layerMask;

        private TileDestroyEffect _effect;

        private void Start()
        {
            Init();
        }

        /// <summary>
        /// This needs a Tilemap and a ComboTileAnimator on this object and a TileDestroyEffect on
        /// it or a parent; destroying a tile throws without the last two.
        /// </summary>
        protected void Init()
        {
            _tilemap = GetComponent<Tilemap>();
            _tileAnimator = GetComponent<ComboTileAnimator>();
            _effect = GetComponentInParent<TileDestroyEffect>();

            _halfCellSize = _tilemap.cellSize / 2;
            _layerMask = LayerMask.GetMask("Player");
            // The check box is the size of a cell, raised 0.1 units, so a player just above the
            // tile's top edge still counts as on it.
            _offset = 0.1f * Vector2.up;
        }

        /// <summary>
        /// Cleanup runs after CheckCollision, because destroyed cells are only queued while targets
        /// are being checked.
        /// </summary>
        protected virtual void OnCollisionStay2D(Collision2D collision)
        {
            if (collision.gameObject.CompareTag("Attack"))
                return;
            
            CheckCollision();
            Cleanup();
        }

        protected virtual void OnCollisionExit2D(Collision2D collision)
        {
            // The shift and AND test whether the object's layer is in the Player mask; other
            // layers leave the stayed tiles alone.
            if (collision.gameObject.CompareTag("Attack") || (_layerMask & (1 << collision.gameObject.layer)) == 0)
                return;
            
            // A player leaving clears every stayed tile at once, so the next contact counts as a
            // new step on each tile.
            _currentStay.Clear();
        }

        protected virtual void CheckCollision()
        {
            foreach (var target in _checkTarget)
            {
                if (_deleted.Contains(target))
                    continue;

                var hasTarget = HasPlayerInArea(target);
                var stepped = _currentStay.Contains(target);

                // Only changes count: a cell that stays occupied across frames is not entered
                // again, so each step wears it once.
                if (hasTarget && !stepped)
                    OnTileEnter(target);
                else if (!hasTarget && stepped)
                    OnTileExit(target);
            }
        }
        
        private bool HasPlayerInArea(Vector3Int point)
        {
            Vector2 pivot = _tilemap.GetCellCenterWorld(point);
            return Physics2D.OverlapArea(pivot - _halfCellSize + _offset, pivot + _halfCellSize + _offset, _layerMask);
        }

        protected virtual void OnTileEnter(Vector3Int point)
        {
            _currentStay.Add(point);
            
            AddToDictionary(point);

            UpdateTile(point);
        }

        protected virtual void OnTileExit(Vector3Int point)
        {
            _currentStay.Remove(point);
        }

        /// <summary>
        /// A cell already tracked keeps its phase, so stepping on it again continues from where it
        /// was.
        /// </summary>
        protected virtual void AddToDictionary(Vector3Int cellPosition)
        {
            if (_weakTiles.ContainsKey(cellPosition) || _deleted.Contains(cellPosition))
                return;

            _weakTiles.Add(cellPosition, 0);
        }

        /// <summary>
        /// With three phases, the first step moves 0 to 1 and the second 1 to 2; the third gives 3,
        /// which is at least the length, so the cell is destroyed.
        /// </summary>
        protected void UpdateTile(Vector3Int cellPosition)
        {
            if (!_weakTiles.ContainsKey(cellPosition) || _deleted.Contains(cellPosition))
                return;

            int phase = _weakTiles[cellPosition];
            phase += 1;

            if (phase >= _phases.Length)
            {
                DestroyTile(cellPosition);
                return;
            }

            _weakTiles[cellPosition] = phase;
            _tilemap.SetTile(cellPosition, _phases[phase]);
        }

        /// <summary>
        /// Queued cells leave _weakTiles here, after loops over tracked cells have finished.
        /// </summary>
        protected void Cleanup()
        {
            foreach (var position in _deletionCandidate)
                CleanupEach(position);

            _deletionCandidate.Clear();
        }

        protected virtual void CleanupEach(Vector3Int position)
        {
            _weakTiles.Remove(position);
        }

        /// <summary>
        /// A deleted cell is cleared again and gets null, which the animator's fade-in leaves as it
        /// is. An untracked cell gets the first phase.
        /// </summary>
        public TileBase LoadTile(Vector3Int position)
        {
            if (_deleted.Contains(position))
            {
                DestroyTile(position);
                return null;
            }

            if (!_weakTiles.ContainsKey(position))
                return _phases[0];

            var phase = _weakTiles[position];
            return _phases[phase];
        }

        /// <summary>
        /// The cell is not removed from _weakTiles here, so callers that are looping stay valid;
        /// Cleanup removes it later.
        /// </summary>
        protected virtual void DestroyTile(Vector3Int position)
        {
            _tileAnimator.RemoveTile(position);
            _deleted.Add(position);
            
            _effect.PlayOn(_tilemap.GetCellCenterWorld(position));

            _deletionCandidate.Add(position);
        }
        
        public void AddPosition(Vector3Int position)
        {
            if (_checkTarget.Contains(position))
                return;

            _checkTarget.Add(position);
        }
    }
}
