using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PataRoad.Core.Rhythm.Command
{
    /// <summary>
    /// Four hits on four beats in a row make a command; its turn is the next four beats, and the
    /// next command must start on the beat right after it.
    /// </summary>
    public class RhythmCommand : MonoBehaviour
    {
        [SerializeField] private ComboManager _comboManager;
        [SerializeField] private UnityEvent<RhythmCommandModel> _onCommandInput;
        [SerializeField] private UnityEvent _onCommandCanceled;

        public static RhythmCommand Current { get; private set; }

        public ComboManager ComboManager => _comboManager;
        public UnityEvent<RhythmCommandModel> OnCommandInput => _onCommandInput;
        public UnityEvent OnCommandCanceled => _onCommandCanceled;

        private readonly List<string> _drums = new List<string>();
        private int _lastBeat;
        private bool _inCombo;
        private int _turnStart;
        private int _turnEnd;

        private void Awake()
        {
            Current = this;
            // The turn events are static: listeners of an earlier scene go with it.
            TurnCounter.OnFirstTurn.RemoveAllListeners();
            TurnCounter.OnTurn.RemoveAllListeners();
        }

        private void Start()
        {
            FindObjectOfType<RhythmInputCollection>().OnAnyDrumInput.AddListener(OnDrumHit);
            RhythmTimer.Current.OnTime.AddListener(OnBeat);
        }

        private void OnDrumHit(RhythmInputModel model)
        {
            var expected = _drums.Count > 0 ? model.Beat == _lastBeat + 1 : !_inCombo || model.Beat == _turnEnd + 1;
            if (model.Status == DrumHitStatus.Miss || !expected)
            {
                Cancel();
                return;
            }

            _drums.Add(model.Drum);
            _lastBeat = model.Beat;
            if (_drums.Count < 4)
                return;

            var command = new RhythmCommandModel(_drums.ToArray());
            _drums.Clear();
            _turnEnd = model.Beat + 4;
            var first = !_inCombo;
            if (first)
            {
                _inCombo = true;
                _turnStart = model.Beat + 1;
            }

            _onCommandInput.Invoke(command);
            if (first)
                TurnCounter.OnFirstTurn.Invoke();
            _comboManager.Add();
        }

        /// <summary>
        /// Checks the previous beat, whose hit window has closed by now.
        /// </summary>
        private void OnBeat()
        {
            var beat = RhythmTimer.Current.Count;
            var skipped = _drums.Count > 0 ? _lastBeat < beat - 1 : _inCombo && _turnEnd < beat - 1;
            if (skipped)
                Cancel();
            else if (_inCombo && (beat - _turnStart) % 4 == 0)
                TurnCounter.OnTurn.Invoke();
        }

        private void Cancel()
        {
            // Only a command or combo in progress can be cancelled.
            if (_drums.Count == 0 && !_inCombo)
                return;
            _drums.Clear();
            _inCombo = false;
            _comboManager.Reset();
            _onCommandCanceled.Invoke();
        }
    }
}
