/*
 * Starts the NoCombo clip in Init. It then changes music on the next beat after RhythmCommand's
 * command, cancel and miracle-chance events, or after a RhythmInputMiracle's miracle, alternating
 * between the two sources. Init reads RhythmCommand.Current, so it must run after RhythmCommand's
 * Awake.
 */
using PataRoad.Core.Rhythm.Command;
using UnityEngine;

namespace PataRoad.Core.Rhythm
{
    /// <summary>
    /// Plays a music set, moving between its parts on the beat. Each change starts the new part on
    /// the other source.
    /// </summary>
    public class MusicController : MonoBehaviour
    {
        private AudioSource[] _sources;
        private MusicSetModel _musics;
        private int _active;
        private MusicType _current;
        private MusicType _next;
        private bool _waiting;

        public void Init(AudioSource source1, AudioSource source2, MusicSetModel musics)
        {
            _sources = new[] { source1, source2 };
            _musics = musics;
            _active = 0;
            _current = _next = MusicType.NoCombo;
            source2.Stop();
            source1.clip = musics.GetClip(MusicType.NoCombo);
            source1.Play();

            RhythmCommand.Current.OnCommandInput.AddListener(_ =>
            {
                // Tests the pending type, so a command never replaces a pending MiracleChance or
                // Miracle request with Combo.
                if (_next == MusicType.NoCombo)
                    SwitchOnBeat(MusicType.Combo);
            });
            RhythmCommand.Current.ComboManager.OnMiracleChance.AddListener(() => SwitchOnBeat(MusicType.MiracleChance));
            RhythmCommand.Current.OnCommandCanceled.AddListener(() => SwitchOnBeat(MusicType.NoCombo));
            foreach (var miracle in FindObjectsOfType<RhythmInputMiracle>())
                miracle.OnMiracle.AddListener(() => SwitchOnBeat(MusicType.Miracle));
        }

        private void SwitchOnBeat(MusicType type)
        {
            _next = type;
            if (_waiting)
                return;
            // OnNext drops its listeners after each beat, so Switch runs once. _waiting stops a
            // second registration, and later requests in that beat only overwrite _next.
            _waiting = true;
            RhythmTimer.Current.OnNext.AddListener(Switch);
        }

        private void Switch()
        {
            _waiting = false;
            // A command then a cancel within one beat leaves _next at NoCombo, equal to _current,
            // so the music carries on unchanged.
            if (_next == _current)
                return;

            _current = _next;
            _sources[_active].Stop();
            _active = 1 - _active;
            _sources[_active].clip = _musics.GetClip(_current);
            _sources[_active].Play();
        }
    }
}
