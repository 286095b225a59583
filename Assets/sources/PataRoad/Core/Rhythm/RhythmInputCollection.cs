using Assets.sources.global;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace PataRoad.Core.Rhythm
{
    /// <summary>
    /// Turns each action of the Drum map into a hit judged against the nearest beat.
    /// </summary>
    public class RhythmInputCollection : MonoBehaviour
    {
        [SerializeField] private float _hitWindow = 0.15f;
        [SerializeField] private UnityEvent<RhythmInputModel> _onAnyDrumInput;

        public UnityEvent<RhythmInputModel> OnAnyDrumInput => _onAnyDrumInput;

        private InputActionMap _map;

        private void OnEnable()
        {
            _map = GlobalInput.InputUI.actionsAsset.FindActionMap("Drum");
            _map.Enable();
            foreach (var action in _map.actions)
                action.performed += OnPerformed;
        }

        private void OnDisable()
        {
            foreach (var action in _map.actions)
                action.performed -= OnPerformed;
        }

        private void OnPerformed(InputAction.CallbackContext context)
        {
            var timer = RhythmTimer.Current;
            // Before the first beat Count is -1, so a hit is judged against beat -1 (a miss)
            // unless it is close enough to beat 0.
            var afterBeat = timer.Elapsed <= timer.BeatLength / 2;
            var beat = afterBeat ? timer.Count : timer.Count + 1;
            var offset = afterBeat ? timer.Elapsed : timer.BeatLength - timer.Elapsed;
            var status = beat >= 0 && offset <= _hitWindow ? DrumHitStatus.Hit : DrumHitStatus.Miss;

            _onAnyDrumInput.Invoke(new RhythmInputModel(context.action.name, status, beat));
        }
    }
}
