/*
 * Builds a growing rich-text log in a TextMeshPro label. Each entry is wrapped in a color tag for
 * either normal or error output, and Clear empties the log.
 */
using TMPro;
using UnityEngine;

namespace Assets.sources.ui
{
    public class ResultLogger : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _resultText;
        [SerializeField]
        private Color _normalText;
        [SerializeField]
        private Color _errorText;

        /// <summary>
        /// Set after the first entry so that each later entry starts on its own line, with no
        /// leading newline before the first.
        /// </summary>
        private bool _needsLineBreak;

        public void Append(string text)
        {
            Append(text, _normalText);
        }

        public void AppendError(string text)
        {
            Append(text, _errorText);
        }

        private void Append(string text, Color color)
        {
            if (_needsLineBreak)
            {
                _resultText.text = _resultText.text + "\n";
            }

            // ToHtmlStringRGB drops alpha, so pure red gives <color=#FF0000>.
            _resultText.text = _resultText.text + "<color=#" + ColorUtility.ToHtmlStringRGB(color) + ">" + text + "</color>" ;
            _needsLineBreak = true;
        }

        public void Clear()
        {
            _resultText.text = "";
            _needsLineBreak = false;
        }
    }
}
