/*
 * Serializable wrapper around a TextMeshPro label that exposes its text and GameObject and lets
 * callers replace the text.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.sources.ui
{
    [Serializable]
    public class TextUpdater
    {
        [SerializeField]
        private TextMeshProUGUI _text;
        public GameObject Object => _text.gameObject;
        public string Text => _text.text;

        public void SetText(string text)
        {
            _text.text = text;
        }
    }
}
