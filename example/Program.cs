/*
 * Registers two scene builders and two assets with Host, loads the Equipment scene, and then runs
 * frames in real time. The same loop turns each line of standard input into a key press.
 * BuildEquipment and BuildLevel assemble each scene from new GameObjects and connect them through
 * Host.SetField and Host.AddPersistentListener by field and method name, so the compiler does not
 * catch a renamed field or method in the game's scripts. The helpers below them make child
 * objects, labels, text wrappers, audio sources, event systems, action bindings and list displays,
 * and every event system shares the one input asset read at startup. When standard input closes,
 * the loop runs on for half a second and then Main returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Assets.sources.character.attacks;
using Assets.sources.global;
using Assets.sources.global.input;
using Assets.sources.global.input.ui;
using Assets.sources.global.music;
using Assets.sources.levels;
using Assets.sources.levels.list;
using Assets.sources.levels.music;
using Assets.sources.levels.ui;
using Assets.sources.map.missionpoint;
using Assets.sources.map.tiles;
using Assets.sources.ui;
using Assets.sources.ui.scroll;
using Melberel.Global;
using Melberel.Levels;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: builds the game's two scenes from its scripts, loads the first one and
    /// runs the frames in real time, pressing the key named on each line of standard input.
    /// </summary>
    public static partial class Program
    {
        /// <summary>
        /// Read once, when the class is first used, and shared by the event systems of both scenes;
        /// if GameInput.inputactions is missing beside the program, the read throws and the class
        /// cannot initialize.
        /// </summary>
        private static readonly InputActionAsset _input = InputActionAsset.FromJson(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameInput.inputactions")));

        public static void Main()
        {
            var theme = MakeTheme();
            // Both builders and both assets are registered before the first LoadScene call, which
            // names the Equipment builder.
            Host.RegisterScene("Equipment", BuildEquipment);
            Host.RegisterScene("SampleScene", BuildLevel);
            Host.RegisterAsset("Music", theme);
            // The same theme value goes under the Music key and into MakeLevel.
            Host.RegisterAsset("Level", MakeLevel(theme));
            Host.LogEnabled = true;
            SceneManager.LoadScene("Equipment");

            // A null line marks the end of standard input.
            var keys = new ConcurrentQueue<string>();
            // The reader thread blocks on Console.ReadLine, so the frame loop never waits for
            // input. It trims each line and enqueues the null that ReadLine gives at end of input
            // as a last marker, then stops; IsBackground keeps it from holding the process open
            // after Main returns.
            new Thread(() =>
            {
                string line;
                do
                {
                    line = Console.ReadLine();
                    keys.Enqueue(line?.Trim());
                }
                while (line != null);
            }) { IsBackground = true }.Start();

            // Each pass sleeps about 16 ms and then steps by the real time measured since the last
            // step, so frame lengths follow the clock rather than a fixed rate: last at 2.000 and
            // now at 2.017 give a step of 0.017 seconds, and the first step covers the time since
            // the stopwatch started.
            var clock = Stopwatch.StartNew();
            // end stays at double.MaxValue until the end-of-input marker arrives, so until then
            // the loop cannot stop.
            double last = 0, end = double.MaxValue;
            while (last < end)
            {
                Thread.Sleep(16);
                double now = clock.Elapsed.TotalSeconds;
                Host.Step((float)(now - last));
                last = now;
                // Lines queued since the previous frame are handled after this frame's step, in
                // the order they were read, so several lines can press keys between the same two
                // steps.
                while (keys.TryDequeue(out var key))
                {
                    if (key == null)
                    {
                        // The loop keeps stepping for half a second after input ends: a marker
                        // seen at 12.0 stops it at the first step whose time reaches 12.5, about
                        // 30 frames later.
                        end = now + 0.5;
                    }
                    else if (key.Length > 0)
                    {
                        // A blank or all-space line is skipped; any other line names a keyboard
                        // control, so the line space presses the control path <Keyboard>/space.
                        Host.PressKey("<Keyboard>/" + key);
                    }
                }
            }
        }

        /// <summary>
        /// The menu: the level list, the theme list, and Submit to start the chosen level.
        /// </summary>
        private static void BuildEquipment()
        {
            // The event system comes first because the Submit binding at the end of this method
            // looks up its UIActionEventMap.
            var events = MakeEventSystem();
            // The level list's row template keeps its LevelListElementData, which gets a Points
            // text made as a child of that row.
            var levels = MakeList<LevelListDisplay>("Levels", typeof(LevelListElementData), out var row);
            Host.SetField(row.GetComponent<LevelListElementData>(), "_levels", Text(row, "Points"));
            // The themes row template needs nothing more, so it is discarded.
            var themes = MakeList<MusicThemeDisplay>("Themes", typeof(MusicScrollElementData), out _);

            // The music object's parts are linked by events: the event given to the loader as
            // _onStarted calls the reader's Refresh, and the event given to the reader as
            // _onThemeLoaded passes a sequence of MusicSetModel to the themes list's
            // UpdateContents, so the theme list is filled through the reader.
            var music = new GameObject("Music", typeof(DefaultMusicLoader), typeof(MusicReader), typeof(ResultLogger));
            Host.SetField(music.GetComponent<DefaultMusicLoader>(), "_updateTarget", themes);
            var reader = music.GetComponent<MusicReader>();
            // The ResultLogger gets the ReadResult label and is then handed to the reader as its
            // logger.
            Host.SetField(music.GetComponent<ResultLogger>(), "_resultText", Label(music, "ReadResult"));
            Host.SetField(reader, "_logger", music.GetComponent<ResultLogger>());
            Host.SetField(reader, "_refreshButtonText", Text(music, "RefreshLabel"));
            var loaded = new UnityEvent<IEnumerable<MusicSetModel>>();
            Host.AddPersistentListener(loaded, themes, "UpdateContents");
            Host.SetField(reader, "_onThemeLoaded", loaded);
            var started = new UnityEvent();
            Host.AddPersistentListener(started, reader, "Refresh");
            Host.SetField(music.GetComponent<DefaultMusicLoader>(), "_onStarted", started);

            // LevelData sees both lists, and Submit on this scene's event system calls its
            // Prepare.
            var data = new GameObject("LevelData", typeof(LevelData)).GetComponent<LevelData>();
            Host.SetField(data, "_levels", levels);
            Host.SetField(data, "_display", themes);
            OnAction(events, UIEventType.Submit, data, "Prepare");
        }

        /// <summary>
        /// The level: rhythm, sound, the loader that brings in the map, and the panels.
        /// </summary>
        private static void BuildLevel()
        {
            var events = MakeEventSystem();
            var rhythm = new GameObject("Rhythm", typeof(RhythmTimer), typeof(RhythmInputCollection), typeof(RhythmCommand),
                typeof(RhythmInputMiracle), typeof(MusicController));
            Host.SetField(rhythm.GetComponent<RhythmInputCollection>(), "_hitWindow", 0.2f);
            // The command is kept for the loader and for the tile show and hide listeners at the
            // end of this method.
            var command = rhythm.GetComponent<RhythmCommand>();

            var sound = new GameObject("Sound", typeof(SoundPlayer));
            // Each Source call adds another looping AudioSource to the Sound object, so the player
            // gets two separate sources.
            Host.SetField(sound.GetComponent<SoundPlayer>(), "_musicSource1", Source(sound));
            Host.SetField(sound.GetComponent<SoundPlayer>(), "_musicSource2", Source(sound));

            // The damage text template is a prefab outside the scene and is deactivated before
            // DamageDisplay receives its text.
            var damage = Host.Prefab("DamageText", typeof(TextMeshProUGUI));
            damage.SetActive(false);
            Host.SetField(new GameObject("Damage", typeof(DamageDisplay)).GetComponent<DamageDisplay>(), "_template",
                damage.GetComponent<TextMeshProUGUI>());

            // The pause panel starts inactive; the event system's Pause action calls its Toggle,
            // the Resume button calls Hide, and Resume is its first selection.
            var pausePanel = new GameObject("Pause", typeof(Pause));
            pausePanel.SetActive(false);
            var pause = pausePanel.GetComponent<Pause>();
            var resume = Child(pausePanel, "Resume", 0, 0, typeof(Button)).GetComponent<Button>();
            Host.SetField(pause, "_firstSelect", resume);
            Host.AddPersistentListener(resume.onClick, pause, "Hide");
            OnAction(events, UIEventType.Pause, pause, "Toggle");

            // The mission status panel starts inactive, with its NewMark child hidden and its own
            // UIActionEventMap disabled. That map's only pair sends Submit to the pause panel's
            // ToMain, and the Animator's Show clip carries one event that sends EnableInput to the
            // panel.
            var statusPanel = new GameObject("MissionStatus", typeof(MissionStatusDisplay), typeof(Animator), typeof(UIActionEventMap));
            statusPanel.SetActive(false);
            var status = statusPanel.GetComponent<MissionStatusDisplay>();
            Host.SetField(status, "_title", Text(statusPanel, "StatusTitle"));
            Host.SetField(status, "_content", Text(statusPanel, "StatusContent"));
            var newMark = Child(statusPanel, "NewMark", 0, 0);
            newMark.SetActive(false);
            Host.SetField(status, "_newMark", newMark);
            Host.AddClip(statusPanel.GetComponent<Animator>(), "Show", 1, null, (1f, "EnableInput"));
            statusPanel.GetComponent<UIActionEventMap>().enabled = false;
            OnAction(statusPanel, UIEventType.Submit, pause, "ToMain");

            // The tutorial panel starts inactive; its CommandCanceled child is handed over as a
            // GameObject, not as a text.
            var tutorialPanel = new GameObject("Tutorial", typeof(TutorialUpdater));
            tutorialPanel.SetActive(false);
            var tutorial = tutorialPanel.GetComponent<TutorialUpdater>();
            Host.SetField(tutorial, "_title", Text(tutorialPanel, "TutorialTitle"));
            Host.SetField(tutorial, "_content", Text(tutorialPanel, "TutorialDrums"));
            Host.SetField(tutorial, "_contentExplanation", Text(tutorialPanel, "TutorialKeys"));
            Host.SetField(tutorial, "_commandCanceledMessage", Child(tutorialPanel, "CommandCanceled", 0, 0));

            // The event given to the loader as _onLoaded calls Init on MissionPoint,
            // SavePointCollection and the tile instructor, added in that order.
            var level = new GameObject("Level", typeof(LevelLoader), typeof(MissionPoint), typeof(SavePointCollection),
                typeof(ComboTilemapInstructor));
            var loader = level.GetComponent<LevelLoader>();
            var tiles = level.GetComponent<ComboTilemapInstructor>();
            Host.SetField(loader, "_rhythmCommand", command);
            Host.SetField(loader, "_musicController", rhythm.GetComponent<MusicController>());
            Host.SetField(loader, "_placeToLoad", new GameObject("Map").transform);
            Host.SetField(loader, "_backgroundImage", new GameObject("Background", typeof(Image)).GetComponent<Image>());
            var onLoaded = new UnityEvent();
            Host.AddPersistentListener(onLoaded, level.GetComponent<MissionPoint>(), "Init");
            Host.AddPersistentListener(onLoaded, level.GetComponent<SavePointCollection>(), "Init");
            Host.AddPersistentListener(onLoaded, tiles, "Init");
            Host.SetField(loader, "_onLoaded", onLoaded);
            // MissionPoint's success event carries a Transform to the status panel's UpdateStatus.
            var onSuccess = new UnityEvent<Transform>();
            Host.AddPersistentListener(onSuccess, status, "UpdateStatus");
            Host.SetField(level.GetComponent<MissionPoint>(), "_onMissionSuccess", onSuccess);
            // Command input calls the tile instructor's Show, and a canceled command calls its
            // Hide.
            Host.AddPersistentListener(command.OnCommandInput, tiles, "Show");
            Host.AddPersistentListener(command.OnCommandCanceled, tiles, "Hide");
        }

        /// <summary>
        /// Made outside the scene, the child joins its parent's scene or prefab.
        /// </summary>
        private static GameObject Child(GameObject parent, string name, float x, float y, params Type[] components)
        {
            var go = Host.Prefab(name, components);
            // worldPositionStays false keeps the local transform as made, so the next line places
            // the child at local (x, y, 0) under its parent.
            go.transform.SetParent(parent.transform, false);
            go.transform.localPosition = new Vector3(x, y);
            return go;
        }

        /// <summary>
        /// Each label is a child at the parent's origin that carries a TextMeshProUGUI.
        /// </summary>
        private static TextMeshProUGUI Label(GameObject parent, string name)
        {
            return Child(parent, name, 0, 0, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        }

        /// <summary>
        /// The TextUpdater is created with new and gets the new label as _text; it is not attached
        /// to any GameObject here.
        /// </summary>
        private static TextUpdater Text(GameObject parent, string name)
        {
            var text = new TextUpdater();
            Host.SetField(text, "_text", Label(parent, name));
            return text;
        }

        private static AudioSource Source(GameObject go)
        {
            var source = go.AddComponent<AudioSource>();
            source.loop = true;
            return source;
        }

        /// <summary>
        /// An event system with the game's input actions; its UIActionEventMap gets the scene's pair.
        /// </summary>
        private static GameObject MakeEventSystem()
        {
            // The module uses the shared input asset, with Submit and Cancel bound by name to its
            // UI/Submit and UI/Cancel actions; GlobalInput and a UIActionEventMap sit beside it,
            // and OnAction fills that map.
            var go = new GameObject("EventSystem", typeof(EventSystem), typeof(InputSystemUIInputModule), typeof(GlobalInput),
                typeof(UIActionEventMap));
            var module = go.GetComponent<InputSystemUIInputModule>();
            module.actionsAsset = _input;
            module.submit = InputActionReference.Create(_input.FindAction("UI/Submit"));
            module.cancel = InputActionReference.Create(_input.FindAction("UI/Cancel"));
            return go;
        }

        private static void OnAction(GameObject go, UIEventType type, UnityEngine.Object target, string method)
        {
            // Each call builds one pair and hands over a new one-element array as _pairs, so each
            // object gets only one OnAction call in this file; the pair's event passes an object
            // and the input callback context to the named method.
            var pair = new UIActionEventPairMeta();
            var performed = new UnityEvent<UnityEngine.Object, InputAction.CallbackContext>();
            Host.AddPersistentListener(performed, target, method);
            Host.SetField(pair, "_eventType", type);
            Host.SetField(pair, "_onPerformed", performed);
            Host.SetField(go.GetComponent<UIActionEventMap>(), "_pairs", new[] { pair });
        }

        /// <summary>
        /// A list display with its toggle group, placeholder text and row template (a toggle with a label).
        /// </summary>
        private static T MakeList<T>(string name, Type data, out GameObject row) where T : Component
        {
            // The row template is a prefab outside the scene, and its label and toggle sit on the
            // row itself. Rows are appended to the list's own transform, and its placeholder is a
            // child label named after the list.
            var go = new GameObject(name, typeof(T), typeof(ToggleGroup));
            row = Host.Prefab(name + "Row", data, typeof(InputScrollElement), typeof(Toggle), typeof(TextMeshProUGUI));
            var element = row.GetComponent<InputScrollElement>();
            Host.SetField(element, "_label", row.GetComponent<TextMeshProUGUI>());
            Host.SetField(element, "_toggle", row.GetComponent<Toggle>());
            var list = go.GetComponent<T>();
            Host.SetField(list, "_toggleGroup", go.GetComponent<ToggleGroup>());
            Host.SetField(list, "_template", element);
            Host.SetField(list, "_appendTarget", go.transform);
            Host.SetField(list, "_firstText", Label(go, name + "Placeholder"));
            return list;
        }
    }
}
