using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

namespace Assets.sources.@global
{
    /// <summary>
    /// Put beside the scene's InputSystemUIInputModule, which it makes reachable as InputUI. Runs
    /// early so InputUI is set before other scripts awake.
    /// </summary>
    [DefaultExecutionOrder(-1000)]
    public class GlobalInput : MonoBehaviour
    {
        public static InputSystemUIInputModule InputUI { get; private set; }

        private void Awake()
        {
            InputUI = GetComponent<InputSystemUIInputModule>();
        }

        public static void PausePlayerInput() => InputUI.actionsAsset.FindActionMap("Drum").Disable();

        public static void ResumePlayerInput() => InputUI.actionsAsset.FindActionMap("Drum").Enable();

        public static void SetInputAsDynamic() => InputSystem.settings.updateMode = InputSettings.UpdateMode.ProcessEventsInDynamicUpdate;

        public static void SetInputAsFixed() => InputSystem.settings.updateMode = InputSettings.UpdateMode.ProcessEventsInFixedUpdate;

        /// <summary>
        /// "Drum/Pata" bound to the A key gives "A". False when there is no such action.
        /// </summary>
        public static bool TryGetActionBindingName(string actionPath, out string bindingName)
        {
            var action = InputUI.actionsAsset.FindAction(actionPath);
            bindingName = action?.GetBindingDisplayString();
            return action != null;
        }
    }
}
