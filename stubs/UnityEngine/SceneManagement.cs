// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): just what the game's scripts call.
// The host registers each scene with the code that builds it; a load happens at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string Name, Action Build)> Scenes = new();
        private static int? _pending;
        private static int _active = -1;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) => _pending = Scenes.FindIndex(s => s.Name == sceneName);

        public static void LoadScene(int sceneBuildIndex) => _pending = sceneBuildIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = _active, name = _active < 0 ? "" : Scenes[_active].Name };

        /// <summary>
        /// Destroys the scene's objects but those kept with DontDestroyOnLoad, builds the new scene, wakes its
        /// behaviours by [DefaultExecutionOrder] and then build order, and raises sceneLoaded.
        /// </summary>
        internal static void LoadPending()
        {
            if (_pending is not int index)
                return;
            _pending = null;
            var build = Scenes[index].Build;
            foreach (var go in GameObject.All.Where(g => g._scene && !g._keep && g.transform.parent is null).ToList())
                Object.Kill(go);
            _active = index;
            Time.timeSinceLevelLoad = 0;
            Host.Building = true;
            build();
            Host.Building = false;
            foreach (var b in Behaviour.ByOrder(Behaviour.All))
                b.Sync();
            Host.Log("scene loaded: " + Scenes[index].Name);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            Scenes.Clear();
            _pending = null;
            _active = -1;
            sceneLoaded = null;
        }
    }
}
