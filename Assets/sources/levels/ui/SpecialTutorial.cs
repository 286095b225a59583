/*
 * Drives a four-phase tutorial panel, where each phase sets an animator integer and shows the
 * matching text. It starts at the first phase and returns to it whenever a command is canceled. A
 * miracle chance moves it to the second phase and any miracle progress to the third. ToPhase4
 * removes those listeners, shows the last phase and hides the panel ten seconds later.
 * InitAndStart must run first, since it caches the animator and the miracle inputs that the later
 * steps use.
 */
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using Assets.sources.global;
using Assets.sources.global.utils;
using Assets.sources.ui;
using System.Collections;
using UnityEngine;

namespace Assets.sources.levels.ui
{
    public class SpecialTutorial : MonoBehaviour
    {
        [SerializeField] private TextUpdater _text;
        [SerializeField, TextArea] private string[] _phaseTexts;

        private Animator _animator;

        private RhythmInputMiracle[] _miracles;

        public void InitAndStart()
        {
            gameObject.SetActive(true);

            _animator = GetComponent<Animator>();

            RhythmCommand.Current.OnCommandCanceled.AddListener(ToPhase1);
            RhythmCommand.Current.ComboManager.OnMiracleChance.AddListener(ToPhase2);

            _miracles = FindObjectsOfType<RhythmInputMiracle>();
            foreach (var miracle in _miracles)
            {
                miracle.OnMiracleProgress.AddListener(ToPhase3);
            }

            for (int i = 0; i < _phaseTexts.Length; i++)
            {
                // Applies the key-name replacement with both flag values, rewriting the array in
                // place.
                _phaseTexts[i] = InputKeyStringPipeline.ReplaceToKeyName(InputKeyStringPipeline.ReplaceToKeyName(_phaseTexts[i], false), true);
            }
            ToPhase1();

        }

        private void ToPhase1() => ToPhase(0);

        private void ToPhase2() => ToPhase(1);

        private void ToPhase3(RhythmInputModel model) => ToPhase(2);

        public void ToPhase4()
        {
            // Guarded because RhythmCommand.Current can be null here. The miracle array has no
            // guard, so InitAndStart must already have run.
            if (RhythmCommand.Current != null)
            {
                RhythmCommand.Current.OnCommandCanceled.RemoveListener(ToPhase1);
                RhythmCommand.Current.ComboManager.OnMiracleChance.RemoveListener(ToPhase2);
            }
            foreach (var miracle in _miracles)
            {
                miracle.OnMiracleProgress.RemoveListener(ToPhase3);
            }
            ToPhase(3);

            // Coroutines cannot start on an inactive object, so the delayed hide is skipped when
            // the panel is inactive.
            if (gameObject.activeSelf && gameObject.activeInHierarchy)
                StartCoroutine(Core());

            IEnumerator Core()
            {
                yield return new WaitForSeconds(10.0f);
                gameObject.SetActive(false);
            }
        }

        private void ToPhase(int phase)
        {
            // The phase also indexes the text array, so four texts are needed for phases 0 to 3.
            _animator.SetInteger("phase", phase);
            _text.SetText(_phaseTexts[phase]);
        }
    }
}
