using System;
using System.IO;
using Assets.sources.global;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts from an empty engine: no scenes, objects, saved prefs or input.
    /// </summary>
    public abstract class EngineTest
    {
        private static readonly TextWriter _console = Console.Out;

        protected EngineTest()
        {
            Host.Reset();
            Host.LogEnabled = false;
            Console.SetOut(_console);
        }

        /// <summary>
        /// The stand-in's log lines from now on, until the next test.
        /// </summary>
        protected static StringWriter Capture()
        {
            var log = new StringWriter();
            Console.SetOut(log);
            Host.LogEnabled = true;
            return log;
        }

        /// <summary>
        /// Builds a scene as Unity loads one: every object and field is set before Awake.
        /// </summary>
        protected static void LoadScene(Action build)
        {
            Host.RegisterScene("Test", build);
            SceneManager.LoadScene("Test");
            Host.Step(0.01f);
        }

        /// <summary>
        /// An event system with the game's input actions and GlobalInput beside it.
        /// </summary>
        protected static GameObject MakeEventSystem()
        {
            var asset = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameInput.inputactions")));
            var go = new GameObject("EventSystem", typeof(EventSystem), typeof(InputSystemUIInputModule), typeof(GlobalInput));
            var module = go.GetComponent<InputSystemUIInputModule>();
            module.actionsAsset = asset;
            module.submit = InputActionReference.Create(asset.FindAction("UI/Submit"));
            module.cancel = InputActionReference.Create(asset.FindAction("UI/Cancel"));
            return go;
        }
    }
}
