/*
 * Rhythm helpers used by the other test classes through static import, plus tests of commands,
 * turns, combos with their music, and timer events. Play turns a string into key presses timed
 * against the beat, and each test writes events into a log string checked at the end. Core builds
 * the same rhythm objects every rhythm scene needs, and StartRhythm loads them and then starts the
 * timer.
 */
using System;
using System.Linq;
using System.Reflection;
using Melberel.Global;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using TMPro;
using UnityEngine;
using Xunit;
using static UnityEngine.Host;
using Object = UnityEngine.Object;

namespace Tests
{
    public class RhythmTests : EngineTest
    {
        // Inside a scene build: event system, SoundPlayer with two sources, rhythm core.
        internal static GameObject Core()
        {
            MakeEventSystem();
            var sound = new GameObject("Sound", typeof(AudioSource), typeof(AudioSource)).AddComponent<SoundPlayer>();
            // Both AudioSources are on one object, and their index in GetComponents picks which
            // becomes source 1 and source 2.
            SetField(sound, "_musicSource1", sound.gameObject.GetComponents<AudioSource>()[0]);
            SetField(sound, "_musicSource2", sound.gameObject.GetComponents<AudioSource>()[1]);
            // The rhythm object is returned so callers can add more components, as LevelTests adds
            // a LevelLoader.
            return new GameObject("Rhythm", typeof(RhythmTimer), typeof(RhythmInputCollection), typeof(RhythmCommand),
                typeof(RhythmInputMiracle), typeof(MusicController));
        }

        // Components without Awake may be added after it, wired as a scene would.
        internal static void StartRhythm(Action build = null)
        {
            LoadScene(() =>
            {
                Core();
                build?.Invoke();
            });
            // The timer starts only after the scene, including anything added by build, has
            // loaded.
            RhythmTimer.Current.StartTimer();
        }

        // One beat a character: a drum key pressed right after the beat (in capitals 0.1 s before it), '.' none,
        // 'x' a miss half-way to it.
        internal static void Play(string beats)
        {
            // Each character takes 0.5 s: a miss press at 0.25 s, a capital at 0.4 s, a lowercase
            // key at 0.5 s.
            foreach (var c in beats)
            {
                Run(0.25f);
                if (c == 'x')
                    PressKey("<Keyboard>/a");
                Run(0.15f);
                if (char.IsUpper(c))
                    PressKey("<Keyboard>/" + char.ToLower(c));
                Run(0.1f);
                if (char.IsLower(c) && c != 'x')
                    PressKey("<Keyboard>/" + c);
            }
        }

        /// <summary>
        /// Reads a private instance field by name and casts it to T.
        /// </summary>
        internal static T Get<T>(object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        internal static TextMeshProUGUI Text(object owner, string field)
        {
            // Puts a new text into the _text field of the object held in owner's field, which is
            // why it reads the field first.
            var text = new GameObject(field).AddComponent<TextMeshProUGUI>();
            SetField(Get<object>(owner, field), "_text", text);
            return text;
        }

        internal static Transform Player(float x, float y)
        {
            // The Rigidbody2D lets trigger colliders in the scene register this object; tag Player
            // and layer 7 are set before any physics step.
            var go = new GameObject("Player", typeof(Rigidbody2D), typeof(BoxCollider2D)) { tag = "Player", layer = 7 };
            go.transform.position = new Vector3(x, y);
            return go.transform;
        }

        internal static MusicSetModel Music()
        {
            // One clip per MusicType name in enum order, so logs show clip names such as NoCombo
            // or Miracle.
            var clips = Array.ConvertAll(Enum.GetNames<MusicType>(), n => AudioClip.Create(n, 1000, 1, 1, false));
            return MusicSetModel.ValidateAndCreate("Theme", clips[0], clips[1], clips[2], clips[3]);
        }

        [Fact]
        public void CommandsTurnsAndCancels()
        {
            StartRhythm();
            var command = RhythmCommand.Current;
            var log = "";
            // Each command is logged as the first two letters of its drums; the expected log shows
            // a as Pa, d as Po, w as Ch and s as Do.
            command.OnCommandInput.AddListener(c => log += string.Concat(c.Drums.Select(d => d[..2])));
            TurnCounter.OnFirstTurn.AddListener(() => log += "F");
            TurnCounter.OnTurn.AddListener(() => log += "T");
            command.OnCommandCanceled.AddListener(() => log += "X");
            // Idle miss, commands (early hits count) and turns; cancels: hit in the turn, miss, skipped beat, no next command.
            PressKey("<Keyboard>/a");
            foreach (var beats in new[] { ".", "aaAd", ".", "...wWws.", ".a", "aax", "a..", "aaaa.....", "." })
            {
                Play(beats);
                log += command.ComboManager.Count + " ";
            }
            // The opening idle miss logs nothing; the first command adds F and combo 1, each later
            // turn adds T, a second command raises the combo to 2, each cancel logs X and resets
            // it to 0, and a command that is never followed ends with X0.
            Assert.Equal("0 PaPaPaPoF1 T1 TChChChDoT2 X0 X0 X0 PaPaPaPaFTT1 X0 ", log);
        }

        [Fact]
        public void ComboMiracleAndTheirMusic()
        {
            StartRhythm();
            var combo = RhythmCommand.Current.ComboManager;
            var miracle = Object.FindObjectOfType<RhythmInputMiracle>();
            var sound = SoundPlayer.Current;
            SetField(combo, "_miracleChanceCount", 2);
            var log = "";
            combo.OnMiracleChance.AddListener(() => log += "C");
            miracle.OnMiracleProgress.AddListener(m => log += m.Drum[0]);
            miracle.OnMiracle.AddListener(() => log += "!");
            Object.FindObjectOfType<MusicController>().Init(sound.MusicSource1, sound.MusicSource2, Music());
            // Music changes a beat later; only the Dons during the chance count.
            foreach (var beats in new[] { "saaa", ".", "...aaaa", ".", "...aaaa.", "...sx", "saaa....aaaa....ssss." })
            {
                Play(beats);
                log += $"[{(sound.MusicSource1.isPlaying ? sound.MusicSource1 : sound.MusicSource2).clip.name}]";
            }
            Assert.Equal("[NoCombo][Combo]C[Combo][MiracleChance][MiracleChance]D[NoCombo]CDDDD![Miracle]", log);
        }

        [Fact]
        public void TimerEventsAndPause()
        {
            StartRhythm();
            var timer = RhythmTimer.Current;
            var log = "";
            timer.OnNext.AddListener(() => log += "N");
            timer.OnTime.AddListener(() =>
            {
                log += "T";
                if (log == "NT")
                    timer.OnNext.AddListener(() => log += "n");
            });
            timer.OnStart.AddListener(() => log += "S");
            Play("..");
            RhythmTimer.PauseApplication();
            Run(3f);
            RhythmTimer.ResumeApplication();
            Play("..");
            timer.StartTimer();
            Play(".");
            Assert.Equal("NTSnTTTT", log);
        }
    }
}
