// Stand-in for Unity's script attributes and SendMessageOptions (UnityEngine): just what the game's scripts use.
using System;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    public sealed class SerializeField : Attribute
    {
    }

    public sealed class TooltipAttribute(string tooltip) : Attribute
    {
        public string tooltip { get; } = tooltip;
    }

    public sealed class TextAreaAttribute : Attribute
    {
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public sealed class DefaultExecutionOrder(int order) : Attribute
    {
        public int order { get; } = order;
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
