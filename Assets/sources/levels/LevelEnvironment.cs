namespace Assets.sources.levels
{
    public static class LevelEnvironment
    {
        /// <summary>
        /// The saved key of the unlocked levels' count, read and raised by the level list and the stages.
        /// </summary>
        public const string ProgressName = "Progress";
    }
}
