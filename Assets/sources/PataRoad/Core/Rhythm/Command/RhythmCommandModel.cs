using System.Collections.Generic;

namespace PataRoad.Core.Rhythm.Command
{
    public class RhythmCommandModel
    {
        /// <summary>
        /// The four drum names in the order they were hit.
        /// </summary>
        public IReadOnlyList<string> Drums { get; }

        internal RhythmCommandModel(string[] drums)
        {
            Drums = drums;
        }
    }
}
