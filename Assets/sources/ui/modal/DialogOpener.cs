/*
 * Links an inspector-set DialogModel to a Dialog; OpenDialog shows that dialog and blocks the
 * assigned ModalGroup until it closes.
 */
using UnityEngine;

namespace Assets.sources.ui.modal
{
    public class DialogOpener : MonoBehaviour
    {
        [SerializeField]
        private ModalGroup _modalGroup;
        [SerializeField]
        private Dialog _targetDialog;
        [SerializeField]
        private DialogModel _model;

        public void OpenDialog()
        {
            _targetDialog.OpenDialog(_model, _modalGroup);
        }
    }
}
