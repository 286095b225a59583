/*
 * Serializable dialog content: a title, body text and the ordered button entries that Dialog maps
 * onto its buttons by index.
 */
using System;
using UnityEngine;

namespace Assets.sources.ui.modal
{
    [Serializable]
    public class DialogModel
    {
        [SerializeField]
        private string _title;
        [SerializeField]
        private string _content;
        [SerializeField]
        private DialogActionMap[] _map;

        public string Title => _title; 
        public string Content => _content;
        public DialogActionMap[] Map => _map;
    }
}
