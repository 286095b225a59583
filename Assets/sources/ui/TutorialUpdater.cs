/*
 * Shows a tutorial panel for a list of input action paths, turning each action into a drum sprite
 * tag and its binding name, joined with slashes. While shown, it listens for command cancels and
 * missed drum hits to reveal a canceled message, and hides that message when a command is entered.
 * UnloadTutorial removes those listeners and hides the panel, and it also runs on destroy.
 * LoadTutorial does nothing while the panel is already active, so the first tutorial loaded stays
 * until unloaded.
 */
using System.Text;
using Assets.sources.global;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.UI;

namespace Assets.sources.ui
{
    public class TutorialUpdater : MonoBehaviour
    {
        [SerializeField] private TextUpdater _title;
        [SerializeField] private TextUpdater _content;
        [SerializeField] private TextUpdater _contentExplanation;
        [SerializeField] private GameObject _commandCanceledMessage;

        public void LoadTutorial(string title, string[] inputActions)
        {
            if (gameObject.activeSelf)
                return;
            var contentBuilder = new StringBuilder();
            var explanationBuilder = new StringBuilder();
            
            var isFirstAction = true;

            foreach (var action in inputActions)
            {
                // An action without a binding name ends the load early. The panel stays hidden and
                // no listeners are added, though texts for earlier actions are already set.
                if (!GlobalInput.TryGetActionBindingName(action, out var actionName)) return;

                if (!isFirstAction)
                {
                    contentBuilder.Append(" / ");
                    explanationBuilder.Append(" / ");
                }
                // Uses the part after the first slash, lowercased, as the drum name. For example,
                // Drums/Left would give the sprite drum-left.
                var drum = action.Split('/', 2)[1].ToLower();
                contentBuilder.Append($"<sprite name=\"drum-{drum}\">");
                explanationBuilder.Append(actionName);
                isFirstAction = false;
                // Texts are rewritten on each pass, so after the loop they hold all the actions
                // joined.
                _title.SetText(title);
                _content.SetText(contentBuilder.ToString());
                _contentExplanation.SetText(explanationBuilder.ToString());
            }

            RhythmCommand.Current.OnCommandCanceled.AddListener(ShowCancelMessage);
            // Found once and cached, both for later loads and for removing the listener on unload.
            if(_rhythmInputCollection == null)
                _rhythmInputCollection = FindObjectOfType<RhythmInputCollection>();
            _rhythmInputCollection.OnAnyDrumInput.AddListener(CheckIfCanceled);
            RhythmCommand.Current.OnCommandInput.AddListener(HideCancelMessage);
            RhythmCommand.Current.OnCommandCanceled.AddListener(ShowCancelMessage);
            _commandCanceledMessage.SetActive(false);
            gameObject.SetActive(true);
        }

        private void CheckIfCanceled(RhythmInputModel inputModel)
        {
            // Only misses count here, since command cancels reach ShowCancelMessage directly.
            if(inputModel.Status == DrumHitStatus.Miss)
                ShowCancelMessage();
        }

        private void ShowCancelMessage() => _commandCanceledMessage.SetActive(true);

        private void HideCancelMessage(RhythmCommandModel model) => _commandCanceledMessage.SetActive(false);

        private RhythmInputCollection _rhythmInputCollection;
        
        public void UnloadTutorial()
        {
            // Guarded because unloading can run from OnDestroy when the rhythm command or the
            // input collection may already be gone.
            if (RhythmCommand.Current != null)
            {
                RhythmCommand.Current.OnCommandCanceled.RemoveListener(ShowCancelMessage);
                RhythmCommand.Current.OnCommandInput.RemoveListener(HideCancelMessage);
            }

            if (_rhythmInputCollection != null)
            {
                _rhythmInputCollection.OnAnyDrumInput.RemoveListener(CheckIfCanceled);
            }

            if (gameObject != null)
                gameObject.SetActive(false);
        }

        private void OnDestroy() => UnloadTutorial();
    }
}
