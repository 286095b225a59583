using UnityEngine.Events;

namespace PataRoad.Core.Rhythm.Command
{
    /// <summary>
    /// A turn is four beats. RhythmCommand raises these while a combo lasts.
    /// </summary>
    public static class TurnCounter
    {
        /// <summary>
        /// When the first command of a combo is entered.
        /// </summary>
        public static UnityEvent OnFirstTurn { get; } = new UnityEvent();
        /// <summary>
        /// On the first beat of each turn, from the turn after the first command.
        /// </summary>
        public static UnityEvent OnTurn { get; } = new UnityEvent();
    }
}
