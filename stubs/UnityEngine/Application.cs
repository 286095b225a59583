// Stand-in for Unity's Application (UnityEngine): just what the game's scripts call.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>A "Data" folder beside the running program unless the host sets another.</summary>
        public static string dataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Data");

        public static void OpenURL(string url) => Host.Log("open URL " + url);
    }
}
