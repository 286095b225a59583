/*
 * Pause menu. Show halts the rhythm timer and player input, switches input to dynamic mode and
 * focuses the first control, and Hide reverses each step. Both return early when already in the
 * target state. Restart and ToMain hide first, so timing and input are resumed before the scene
 * changes. Restart also flags LevelLoader to replay its stored level.
 */
using Melberel.Levels;
using PataRoad.Core.Rhythm;
using Assets.sources.global;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.sources.levels.ui
{
    public class Pause : MonoBehaviour
    {
        [SerializeField] private Selectable _firstSelect;

        public void Toggle()
        {
            if (!gameObject.activeSelf)
            {
                Show();
                return;
            }

            Hide();
        }

        public void Show()
        {
            if (gameObject.activeSelf)
                return;

            RhythmTimer.PauseApplication();
            GlobalInput.PausePlayerInput();
            GlobalInput.SetInputAsDynamic();
            gameObject.SetActive(true);
            _firstSelect.Select();
        }
        public void Hide()
        {
            if (!gameObject.activeSelf)
                return;

            RhythmTimer.ResumeApplication();
            GlobalInput.ResumePlayerInput();
            GlobalInput.SetInputAsFixed();
            gameObject.SetActive(false);
        }

        public void Restart()
        {
            Hide();

            // Flagged before loading so the reloaded scene's LevelLoader replays the stored level
            // from its Start.
            LevelLoader.MarkAsReload();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }

        public void ToMain()
        {
            Hide();
            SceneManager.LoadScene("Equipment");
        }
    }
}
