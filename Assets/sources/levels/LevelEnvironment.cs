namespace Assets.sources.levels
{
    public static class LevelEnvironment
    {
        /// <summary>
        /// Same key as the "Progress" literal used when reading and raising unlocked levels.
        /// </summary>
        public const string ProgressName = "Progress";
    }
}
