/*
 * Cycles a help panel through three screens (key guide, moves and attacks), showing one and hiding
 * the other two on each Toggle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.sources.levels.ui
{
    public class ToggleHelp : MonoBehaviour
    {
        [SerializeField] private RectTransform _keyGuideScreen;
        [SerializeField] private RectTransform _movesScreen;
        [SerializeField] private RectTransform _attacksScreen;

        private int _index = 0;

        public void Toggle()
        {
            // The first Toggle goes from 0 to 1 and shows the moves screen. The third returns to 0
            // and the key guide.
            _index = (_index + 1) % 3;

            switch(_index)
            {
                case 0:
                    Show(_keyGuideScreen);
                    Hide(_movesScreen);
                    Hide(_attacksScreen);
                    break;
                case 1:
                    Hide(_keyGuideScreen);
                    Show(_movesScreen);
                    Hide(_attacksScreen);
                    break;
                case 2:
                    Hide(_keyGuideScreen);
                    Hide(_movesScreen);
                    Show(_attacksScreen);
                    break;
            }
        }

        private void Show(RectTransform rectTransform)
        {
            // A screen that is already visible skips the rebuild.
            if (rectTransform.gameObject.activeSelf)
                return;

            rectTransform.gameObject.SetActive(true);
            // Forcing a rebuild right after activation lays the screen out at once rather than at
            // the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        private void Hide(RectTransform rectTransform) => rectTransform.gameObject.SetActive(false);
    }
}
