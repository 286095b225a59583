/*
 * Listens from Start to drum hits, to ComboManager's miracle chance and to RhythmCommand's cancel.
 * A chance opens with a zero count, and each on-beat hit of _drum raises progress. The
 * _hitCount-th hit closes the chance and raises OnMiracle, which MusicController turns into
 * Miracle music.
 */
using PataRoad.Core.Rhythm.Command;
using UnityEngine;
using UnityEngine.Events;

namespace PataRoad.Core.Rhythm
{
    /// <summary>
    /// After a miracle chance, counts on-beat hits of one drum until the miracle is complete. A
    /// cancel ends the chance.
    /// </summary>
    public class RhythmInputMiracle : MonoBehaviour
    {
        [SerializeField] private string _drum = "Don";
        [SerializeField] private int _hitCount = 4;
        [SerializeField] private UnityEvent<RhythmInputModel> _onMiracleProgress;
        [SerializeField] private UnityEvent _onMiracle;

        public UnityEvent<RhythmInputModel> OnMiracleProgress => _onMiracleProgress;
        public UnityEvent OnMiracle => _onMiracle;

        private bool _chance;
        private int _hits;

        private void Start()
        {
            FindObjectOfType<RhythmInputCollection>().OnAnyDrumInput.AddListener(OnDrumHit);
            RhythmCommand.Current.ComboManager.OnMiracleChance.AddListener(StartChance);
            RhythmCommand.Current.OnCommandCanceled.AddListener(EndChance);
        }

        private void StartChance()
        {
            _chance = true;
            _hits = 0;
        }

        private void EndChance() => _chance = false;

        private void OnDrumHit(RhythmInputModel model)
        {
            // Misses and other drums are ignored without resetting _hits; only a cancel or a new
            // chance ends the count.
            if (!_chance || model.Status == DrumHitStatus.Miss || model.Drum != _drum)
                return;

            _hits++;
            _onMiracleProgress.Invoke(model);
            if (_hits < _hitCount)
                return;

            // Closing first means hits after the miracle are ignored until another chance opens.
            EndChance();
            _onMiracle.Invoke();
        }
    }
}
