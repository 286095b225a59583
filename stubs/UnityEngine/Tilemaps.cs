// Stand-in for Unity's Tilemap (UnityEngine.Tilemaps): just what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public struct BoundsInt
    {
        public Vector3Int position;
        public Vector3Int size;

        public BoundsInt(Vector3Int position, Vector3Int size)
        {
            this.position = position;
            this.size = size;
        }

        public Vector3Int min => position;
        public Vector3Int max => position + size;

        public IEnumerable<Vector3Int> allPositionsWithin
        {
            get
            {
                for (int z = position.z; z < max.z; z++)
                    for (int y = position.y; y < max.y; y++)
                        for (int x = position.x; x < max.x; x++)
                            yield return new Vector3Int(x, y, z);
            }
        }
    }
}

namespace UnityEngine.Tilemaps
{
    public struct TileData
    {
        public Sprite sprite;
    }

    public class TileBase : ScriptableObject
    {
        public virtual bool StartUp(Vector3Int position, ITilemap tilemap, GameObject go)
        {
            return true;
        }

        public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
        }
    }

    public class Tile : TileBase
    {
        public Sprite sprite;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = sprite;
        }
    }

    /// <summary>
    /// Only the first sprite ever reaches the tilemap, and it never changes; Unity's AnimatedTile
    /// cycles through its sprites over time.
    /// </summary>
    public class AnimatedTile : TileBase
    {
        public Sprite[] m_AnimatedSprites;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            tileData.sprite = m_AnimatedSprites?.FirstOrDefault();
        }
    }

    public class ITilemap
    {
        private readonly Tilemap _tilemap;

        internal ITilemap(Tilemap tilemap)
        {
            _tilemap = tilemap;
        }

        public T GetComponent<T>() => _tilemap.GetComponent<T>();
        public TileBase GetTile(Vector3Int position) => _tilemap.GetTile(position);
    }

    public class Tilemap : Behaviour
    {
        [SerializeField] private Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();
        [SerializeField] private Vector3 _cellSize = new Vector3(1, 1, 0);
        private readonly Dictionary<Vector3Int, Sprite> _sprites = new Dictionary<Vector3Int, Sprite>();
        private ITilemap _map;
        private bool _loaded;

        private ITilemap Map => _map ??= new ITilemap(this);

        public Vector3 cellSize => _cellSize;

        public BoundsInt cellBounds
        {
            get
            {
                if (_tiles.Count == 0)
                    return new BoundsInt();
                var keys = _tiles.Keys;
                var min = new Vector3Int(keys.Min(p => p.x), keys.Min(p => p.y), keys.Min(p => p.z));
                var max = new Vector3Int(keys.Max(p => p.x), keys.Max(p => p.y), keys.Max(p => p.z));
                return new BoundsInt(min, max - min + new Vector3Int(1, 1, 1));
            }
        }

        // Unity loads the placed tiles when the tilemap comes alive, before any script's Start.
        private void Awake()
        {
            _loaded = true;
            foreach (var position in _tiles.Keys.ToList())
            {
                _tiles[position].StartUp(position, Map, gameObject);
                Refresh(position);
            }
        }

        public TileBase GetTile(Vector3Int position)
        {
            return _tiles.TryGetValue(position, out var tile) ? tile : null;
        }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
                _tiles.Remove(position);
            else
                _tiles[position] = tile;

            if (_loaded)
            {
                Host.Log($"{name} tile ({position.x},{position.y}) = {(tile == null ? "none" : tile.name)}");
                if (tile != null)
                    tile.StartUp(position, Map, gameObject);
            }

            // Every set, removal included, refreshes the whole 3 × 3 block around the cell; in
            // Unity a plain TileBase refreshes only its own cell.
            for (int x = -1; x <= 1; x++)
                for (int y = -1; y <= 1; y++)
                    Refresh(position + new Vector3Int(x, y));
        }

        private void Refresh(Vector3Int position)
        {
            var data = new TileData();
            if (!_tiles.TryGetValue(position, out var tile))
            {
                _sprites.Remove(position);
                return;
            }
            tile.GetTileData(position, Map, ref data);
            _sprites[position] = data.sprite;
        }

        public Sprite GetSprite(Vector3Int position)
        {
            return _sprites.TryGetValue(position, out var sprite) ? sprite : null;
        }

        /// <summary>
        /// Only the transform's position is applied; Unity's conversion also applies the grid
        /// layout and the transform's rotation and scale.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int cell)
        {
            return transform.position + new Vector3(cell.x * _cellSize.x, cell.y * _cellSize.y, cell.z * _cellSize.z);
        }

        public Vector3 GetCellCenterWorld(Vector3Int cell)
        {
            return CellToWorld(cell) + new Vector3(_cellSize.x / 2, _cellSize.y / 2, 0);
        }
    }
}
