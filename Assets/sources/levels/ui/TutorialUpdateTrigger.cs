/*
 * Trigger area that shows a tutorial while a 2D collider is inside it. Entering loads its title
 * and actions into the scene's TutorialUpdater, leaving unloads them, and EndTutorial unloads them
 * and disables this trigger.
 */
using Assets.sources.ui;
using UnityEngine;

namespace Assets.sources.levels.ui
{

    public class TutorialUpdateTrigger : MonoBehaviour
    {
        [SerializeField] private string _title;
        [SerializeField] private string[] _actions;
        private TutorialUpdater _updater;

        private void Start()
        {
            // Passing true includes inactive objects, since the updater panel stays hidden until a
            // tutorial loads.
            _updater = FindObjectOfType<TutorialUpdater>(true);
        }

        public void EndTutorial()
        {
            // Unity's null check also fails for an updater that has already been destroyed.
            if(_updater != null && _updater.gameObject != null)
                _updater.UnloadTutorial();
            gameObject.SetActive(false);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            _updater.LoadTutorial(_title, _actions);
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            _updater.UnloadTutorial();
        }

    }
}
