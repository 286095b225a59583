/*
 * Counts a combo's commands and raises OnMiracleChance at the threshold; RhythmCommand calls Add
 * once per finished command and Reset on cancel.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace PataRoad.Core.Rhythm.Command
{
    /// <summary>
    /// Counts commands since the last cancel.
    /// </summary>
    [Serializable]
    public class ComboManager
    {
        [SerializeField] private int _miracleChanceCount = 4;
        [SerializeField] private UnityEvent _onMiracleChance;

        public UnityEvent OnMiracleChance => _onMiracleChance;
        public int Count { get; private set; }

        internal void Add()
        {
            Count++;
            // With the default 4, equality fires the event on the fourth command only, and not
            // again before Reset.
            if (Count == _miracleChanceCount)
                _onMiracleChance.Invoke();
        }

        internal void Reset() => Count = 0;
    }
}
