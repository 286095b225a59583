/*
 * Inspector-editable description of one dialog button. It holds the label, the UnityEvent run on
 * click, whether the button gets initial focus, and whether Cancel also runs that event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.sources.ui.modal
{
    [Serializable]
    public class DialogActionMap
    {
        [SerializeField]
        private bool _firstSelect;
        [SerializeField]
        private bool _isCancelAction;
        [SerializeField]
        private string _buttonName;
        [SerializeField]
        private UnityEvent _action;

        public bool FirstSelect => _firstSelect;
        public bool IsCancelAction => _isCancelAction;
        public string Name  => _buttonName;
        public UnityEvent Action => _action;
    }
}
