// Stand-in for Unity's Collider2D, BoxCollider2D and TilemapCollider2D (UnityEngine): axis-aligned boxes,
// scale and rotation ignored.
using System.Collections.Generic;
using UnityEngine.Tilemaps;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] private bool _isTrigger;
        [SerializeField] private Vector2 _offset;

        public bool isTrigger { get => _isTrigger; set => _isTrigger = value; }
        public Vector2 offset { get => _offset; set => _offset = value; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);

        // The boxes the collider is made of, in world space.
        internal virtual IEnumerable<Bounds> Boxes()
        {
            yield return bounds;
        }

        public Vector2 ClosestPoint(Vector2 position)
        {
            Vector2 best = position;
            float bestDistance = float.MaxValue;
            foreach (Bounds box in Boxes())
            {
                Vector2 point = new Vector2(Mathf.Clamp(position.x, box.min.x, box.max.x), Mathf.Clamp(position.y, box.min.y, box.max.y));
                float distance = (point - position).sqrMagnitude;
                if (distance < bestDistance)
                {
                    best = point;
                    bestDistance = distance;
                }
            }
            return best;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 _size = Vector2.one;

        public Vector2 size { get => _size; set => _size = value; }

        public override Bounds bounds => new Bounds(transform.position + (Vector3)offset, size);
    }

    public class TilemapCollider2D : Collider2D
    {
        // One box per filled cell, its lower-left corner at the cell's world position.
        internal override IEnumerable<Bounds> Boxes()
        {
            // Each filled cell counts here as a full cell-sized box; Unity shapes each tile's
            // collider from its collider type, by default the sprite's physics shape.
            Tilemap tilemap = GetComponent<Tilemap>();
            Vector3 size = tilemap.cellSize;
            foreach (Vector3Int cell in tilemap.cellBounds.allPositionsWithin)
            {
                if (tilemap.GetTile(cell) != null)
                    yield return new Bounds(tilemap.CellToWorld(cell) + (Vector3)offset + size / 2, size);
            }
        }
    }
}
