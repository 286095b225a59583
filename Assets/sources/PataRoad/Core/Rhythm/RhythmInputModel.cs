namespace PataRoad.Core.Rhythm
{
    public enum DrumHitStatus
    {
        Hit,
        Miss
    }

    /// <summary>
    /// One drum hit: the drum action's name, e.g. "Pata", and the beat it was judged against.
    /// </summary>
    public class RhythmInputModel
    {
        public string Drum { get; }
        public DrumHitStatus Status { get; }
        public int Beat { get; }

        internal RhythmInputModel(string drum, DrumHitStatus status, int beat)
        {
            Drum = drum;
            Status = status;
            Beat = beat;
        }
    }
}
