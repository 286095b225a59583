/*
 * Fills a reusable modal dialog from a DialogModel. It sets the title and content, disables the
 * caller's ModalGroup, and maps each action entry by index onto a child button, cloning the first
 * button when there are more entries than buttons and hiding any leftover buttons. Each button
 * runs its action and then closes the dialog, which reactivates the group. Cancel runs the flagged
 * cancel action, if there is one, before closing.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.sources.ui.modal
{
    public class Dialog : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _title;
        [SerializeField]
        private TextMeshProUGUI _content;
        private UnityEvent _cancelAction;

        private ModalGroup _parent;

        public void OpenDialog(DialogModel model, ModalGroup parent)
        {
            _title.text = model.Title;
            _content.text = model.Content;
            _parent = parent;
            parent.InActive();
            // Includes inactive buttons so that ones hidden by an earlier open get reused; at
            // least one child button must exist, because buttons[0] is both the clone template and
            // the default focus.
            var buttons = GetComponentsInChildren<Button>(true);
            var first = buttons[0];
            // Reset on every open so a previous model's cancel action can't carry over.
            _cancelAction = null;
            int index = 0;
            for (; index < model.Map.Length; ++index)
            {
                Button button;
                if (index >= buttons.Length)
                {
                    button = Instantiate(buttons[0], buttons[0].transform.parent);
                }
                else
                {
                    button = buttons[index];
                }
                SetButton(button, model.Map[index]);
                button.gameObject.SetActive(true);
                if (model.Map[index].FirstSelect)
                {
                    first = button;
                }
                // If several are marked, the last wins; with none marked, Cancel only closes.
                if (model.Map[index].IsCancelAction)
                {
                    _cancelAction = model.Map[index].Action;
                }
            }

            // Example: with three buttons and a two-entry map, the loop stops at index 2, so only
            // the third button is hidden.
            for(int n = index; n < buttons.Length; ++n)
            {
                buttons[n].gameObject.SetActive(false);
            }

            gameObject.SetActive(true);
            first.Select();
        }
        private void SetButton(Button button, DialogActionMap map)
        {
            button.GetComponentInChildren<TextMeshProUGUI>(true).text = map.Name;
            // Reused buttons still hold listeners from the last open; clearing them first stops
            // old actions from firing.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(map.Action.Invoke);
            button.onClick.AddListener(CloseDialog);
        }

        public void CloseDialog()
        {
            _parent.Active();
            gameObject.SetActive(false);
        }

        public void Cancel()
        {
            _cancelAction?.Invoke();
            CloseDialog();
        }
    }
}
