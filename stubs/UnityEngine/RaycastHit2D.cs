// Stand-in for Unity's RaycastHit2D (UnityEngine): the result of a cast; collider is null when nothing was hit.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.distance = distance;
        }

        public Collider2D collider { get; }
        public Vector2 point { get; }
        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }
}
