// Stand-in for Unity's Debug and Gizmos line drawing (UnityEngine): each line drawn is logged.
namespace UnityEngine
{
    public static class Debug
    {
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) => Host.Log($"debug line {start} to {end}");
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) => Host.Log($"gizmo line {from} to {to}");
    }
}
