// Stand-in for Unity's PlayerPrefs (UnityEngine): kept in memory, cleared by Host.Reset.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> s_ints = new Dictionary<string, int>();

        static PlayerPrefs()
        {
            Host.Resetting += DeleteAll;
        }

        public static int GetInt(string key, int defaultValue = 0) => s_ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => s_ints[key] = value;

        public static void DeleteAll() => s_ints.Clear();
    }
}
