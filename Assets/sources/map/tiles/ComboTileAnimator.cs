/*
 * Swaps a tilemap between shown and hidden states in step with the rhythm timer. Start records
 * every painted cell, needs an ITileLoader on the same object, and begins shown. Showing paints
 * the start animation and enables the collider; on the timer's next beat, each cell is given the
 * tile its loader supplies. Hiding paints the end animation and disables the collider; on the next
 * beat, cells get the empty tile. Cells removed through RemoveTile leave the list and stay empty.
 */
using System.Collections.Generic;
using PataRoad.Core.Rhythm;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Assets.sources.map.tiles
{
    public class ComboTileAnimator : MonoBehaviour
    {
        [SerializeField] private TileBase _emptyTile;
        [SerializeField] private AnimatedTile _startAnimation;
        [SerializeField] private AnimatedTile _endAnimation;

        private Tilemap _tilemap;
        private TilemapCollider2D _collider;

        private ITileLoader _tileLoader;
        private readonly List<Vector3Int> _tileData = new List<Vector3Int>();

        private void Start()
        {
            _tilemap = GetComponent<Tilemap>();
            _collider = GetComponent<TilemapCollider2D>();
            _tileLoader = GetComponent<ITileLoader>();

            // GetComponent<ITileLoader> also finds MonoBehaviours that implement the interface,
            // such as DefaultTileLoader or WeakTileLoader.
            if(_tileLoader == null)
                throw new MissingComponentException("THIS REQUIRES *ITileLoader* IN SAME GAME OBJECT!");

            foreach (var position in _tilemap.cellBounds.allPositionsWithin)
            {
                if (_tilemap.GetTile(position) != null)
                    _tileData.Add(position);
            }

            ShowTiles();
        }

        private void ReplaceAllTiles(TileBase tile)
        {
            // Cells that are already empty are skipped, so a cell cleared elsewhere is not painted
            // back in.
            if (_tilemap == null) return;

            foreach (var data in _tileData)
            {
                if(_tilemap.GetTile(data) == null)
                    continue;

                _tilemap.SetTile(data, tile);
            }
        }

        internal void ShowTiles()
        {
            // The null collider check makes calls before Start, or on an object without a
            // TilemapCollider2D, do nothing.
            if (_collider == null) return;

            ReplaceAllTiles(_startAnimation);
            // A listener is added on every call, so the tiles are swapped on the timer's next beat
            // rather than at once.
            RhythmTimer.Current.OnNext.AddListener(EndFadingIn);
            _collider.enabled = true;
        }

        internal void HideTiles()
        {
            if (_collider == null) return;

            ReplaceAllTiles(_endAnimation);
            RhythmTimer.Current.OnNext.AddListener(EndFadingOut);
            _collider.enabled = false;
        }

        internal void RemoveTile(Vector3Int position)
        {
            _tilemap.SetTile(position, null);
            _tileData.Remove(position);
        }

        private void EndFadingIn()
        {
            foreach (var data in _tileData)
            {
                if (_tilemap.GetTile(data) == null)
                    continue;

                // The loader decides each cell's final tile; a null result leaves the animation
                // tile in place.
                var tile = _tileLoader.LoadTile(data);
                if (tile != null)
                {
                    _tilemap.SetTile(data, tile);
                }
            }
        }
        
        private void EndFadingOut()
        {
            ReplaceAllTiles(_emptyTile);
        }
    }
}
