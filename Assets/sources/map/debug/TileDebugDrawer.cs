/*
 * Draws editor debug outlines. DebugDrawExtension draws rectangle outlines with Debug.DrawLine for
 * a chosen duration. TileValidator runs in edit mode and, while its object is selected, scans its
 * Tilemap and draws an X over each cell whose tile is not the chosen tile.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.Events;

namespace Assets.sources.map.debug
{
    public static class DebugDrawExtension
    {
        /// <summary>
        /// Min and max are taken per axis, so any two opposite corners work: (3,1) and (1,4) give
        /// corners (1,4), (3,4), (3,1), (1,1).
        /// </summary>
        public static void DrawBoxByDiagonal(Vector2 start, Vector2 end, Color color, float duration)
        {
            var xMin = Mathf.Min(start.x, end.x);
            var xMax = Mathf.Max(start.x, end.x);
            var yMin = Mathf.Min(start.y, end.y);
            var yMax = Mathf.Max(start.y, end.y);

            Vector2 point1 = new Vector2(xMin, yMax);
            Vector2 point2 = new Vector2(xMax, yMax);
            Vector2 point3 = new Vector2(xMax, yMin);
            Vector2 point4 = new Vector2(xMin, yMin);

            DrawBox(point1, point2, point3, point4, color, duration);
        }

        /// <summary>
        /// The box grows from startPosition by size, so a negative component draws it toward the
        /// other side of startPosition.
        /// </summary>
        public static void DrawBoxBySize(Vector2 startPosition, Vector2 size, Color color, float duration)
        {
            var point1 = startPosition;
            var point2 = startPosition + size.x * Vector2.right;
            var point3 = startPosition + size;
            var point4 = startPosition + size.y * Vector2.up;

            DrawBox(point1, point2, point3, point4, color, duration);
        }


        /// <summary>
        /// The points are joined in the given order and closed back to point1, so they must follow
        /// the perimeter or the lines cross.
        /// </summary>
        public static void DrawBox(Vector2 point1, Vector2 point2, Vector2 point3, Vector2 point4, Color color, float duration)
        {
            Debug.DrawLine(point1, point2, color, duration);
            Debug.DrawLine(point2, point3, color, duration);
            Debug.DrawLine(point3, point4, color, duration);
            Debug.DrawLine(point4, point1, color, duration);
        }
    }

    [ExecuteInEditMode]
    public class TileValidator : MonoBehaviour
    {
        [SerializeField] private TileBase _tileToValidate;

        private void OnDrawGizmosSelected()
        {
            if(_tileToValidate != null)
            {
                // This needs a Tilemap on the same object; without one, reading cellBounds throws.
                var tilemap = GetComponent<Tilemap>();

                foreach (var position in tilemap.cellBounds.allPositionsWithin)
                {
                    var data = tilemap.GetTile(position);
                    // Empty cells inside cellBounds come back null and are skipped, so only
                    // painted cells with a different tile are marked.
                    if (data != null && data != _tileToValidate)
                    {
                        // CellToWorld returns the cell's origin corner, not its center, so the two
                        // diagonals below span a 1x1 cell from that corner; Vector3.one also
                        // shifts z by one.
                        var center = tilemap.CellToWorld(position);

                        Gizmos.DrawLine(center, center + Vector3.one);
                        Gizmos.DrawLine(center + Vector3.right, center + Vector3.up);
                    }
                }
            }

            
        }
    }
}
