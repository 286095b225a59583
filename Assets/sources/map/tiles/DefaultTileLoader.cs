/*
 * Supplies the same serialized tile for every cell, whatever the position.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

namespace Assets.sources.map.tiles
{
    public class DefaultTileLoader : MonoBehaviour, ITileLoader
    {
        [SerializeField] private TileBase _tile;

        public TileBase LoadTile(Vector3Int position)
        {
            return _tile;
        }
    }
}
