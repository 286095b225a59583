using UnityEngine;

namespace Assets.sources.character
{
    /// <summary>
    /// 이동 가능한 객체
    /// </summary>
    public interface IMover
    {
        /// <summary>
        /// 이동 방향
        /// </summary>
        Vector2 MovingDirection { get; }
    }
}
