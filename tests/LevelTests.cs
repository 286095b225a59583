/*
 * Xunit tests that build level, pause, tutorial and help components in code, fill their private
 * fields by reflection and drive them with simulated time through the Host helpers. Rhythm setup
 * such as StartRhythm, Play, Text, Player, Music and Core comes from RhythmTests through the
 * static import. Scenes are registered as builder callbacks and only exist once loaded, so each
 * test first loads or steps before it touches what they create. Most tests gather flags or texts
 * into one string while stepping and compare it at the end, so the order of steps inside a test is
 * part of what it checks.
 */
using System.Linq;
using System.Reflection;
using Assets.sources.levels;
using Assets.sources.levels.list;
using Assets.sources.levels.mission;
using Assets.sources.levels.music;
using Assets.sources.levels.ui;
using Assets.sources.map.missionpoint;
using Assets.sources.ui;
using Melberel.Global;
using Melberel.Levels;
using PataRoad.Core.Rhythm;
using PataRoad.Core.Rhythm.Command;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Tests.RhythmTests;
using static UnityEngine.Host;

namespace Tests
{
    public class LevelTests : EngineTest
    {
        /// <summary>
        /// The menu's first selection is its own Button, which is why PauseStopsBeatMusicAndDrums
        /// can expect the EventSystem to select the pause object. It starts hidden so that Show and
        /// Toggle have something to switch on.
        /// </summary>
        private static Pause PauseMenu()
        {
            var pause = new GameObject("Pause", typeof(Button)).AddComponent<Pause>();
            SetField(pause, "_firstSelect", pause.GetComponent<Button>());
            pause.gameObject.SetActive(false);
            return pause;
        }

        [Fact]
        public void LevelStartsOnceAndRestarts()
        {
            var set = Music();
            var theme = ScriptableObject.CreateInstance<DefaultMusicScript>();
            // The order must match MusicType values 0 to 3, because the cast (MusicType)i chooses
            // which clip fills each field.
            var names = new[] { "_noCombo", "_combo", "_miracleChance", "_miracle" };
            for (int i = 0; i < 4; i++)
                SetField(theme, names[i], set.GetClip((MusicType)i));
            var map = Prefab("Map", typeof(LoadedMapInitializer));
            // Each hook gets an inactive child that a persistent listener on the same-named
            // UnityEvent switches on, so the children's active state shows which events have
            // fired.
            foreach (var hook in new[] { "_onInitialized", "_afterMapLoaded" })
            {
                var mark = Prefab(hook);
                mark.transform.SetParent(map.transform);
                mark.SetActive(false);
                AddPersistentListener(Get<UnityEvent>(map.GetComponent<LoadedMapInitializer>(), hook), mark, "SetActive", true);
            }
            var level = ScriptableObject.CreateInstance<LevelModel>();
            SetField(level, "_defaultMusic", theme);
            SetField(level, "_bgColor", new Color(1, 0, 0));
            SetField(level, "_mapObject", map);
            LevelData data = null;
            Pause pause = null;
            // The Equipment scene holds one selected list row pointing at this level, which is
            // what LevelData.Prepare reads to choose the level.
            RegisterScene("Equipment", () =>
            {
                data = new GameObject("Data").AddComponent<LevelData>();
                var levels = new GameObject("Levels", typeof(ToggleGroup)).AddComponent<LevelListDisplay>();
                var row = new GameObject("Row", typeof(LevelListElementData)).AddComponent<Toggle>();
                SetField(row, "_group", levels.GetComponent<ToggleGroup>());
                SetField(row, "_isOn", true);
                SetField(row.GetComponent<LevelListElementData>(), "_data", level);
                SetField(levels, "_toggleGroup", levels.GetComponent<ToggleGroup>());
                levels.enabled = false;
                SetField(data, "_levels", levels);
                SetField(data, "_display", new GameObject("Themes").AddComponent<MusicThemeDisplay>());
            });
            // SampleScene holds the loader on the rhythm core, with its own transform as the load
            // target and an Image whose colour should become the level's red background.
            RegisterScene("SampleScene", () =>
            {
                var loader = Core().AddComponent<LevelLoader>();
                SetField(loader, "_musicController", loader.GetComponent<MusicController>());
                SetField(loader, "_placeToLoad", loader.transform);
                SetField(loader, "_backgroundImage", loader.gameObject.AddComponent<Image>());
                pause = PauseMenu();
            });
            // Step once so the Equipment builder has run and data is set before Prepare is called.
            SceneManager.LoadScene("Equipment");
            Step(0.01f);

            // Checks that one map copy exists, that _onInitialized fired at once with the red
            // background while _afterMapLoaded has not, and that after 0.6 s the second hook fired
            // and the no-combo clip, GetClip(0), is playing.
            void StartsOnce()
            {
                Step(0.01f);
                var loaded = Assert.Single(Object.FindObjectsOfType<LoadedMapInitializer>()).transform;
                // Child order follows the hook loop: 0 is _onInitialized, 1 is _afterMapLoaded.
                bool On(int i) => loaded.GetChild(i).gameObject.activeSelf;
                Assert.True(On(0) && !On(1) && loaded.parent.GetComponent<Image>().color == new Color(1, 0, 0));
                Run(0.6f);
                var music = SoundPlayer.Current.MusicSource1;
                Assert.True(On(1) && music.isPlaying && music.clip == set.GetClip(0));
            }

            // Prepare is called twice on purpose; Assert.Single in StartsOnce fails if the second
            // call loaded another map.
            data.Prepare();
            data.Prepare();
            StartsOnce();
            // Restarting from the pause menu has to bring the level back as if loaded fresh, with
            // again exactly one map.
            pause.Show();
            pause.Restart();
            StartsOnce();
        }

        [Fact]
        public void MissionEndSavesClearedPoint()
        {
            var level = ScriptableObject.CreateInstance<LevelModel>();
            SetField(level, "_id", 2);
            // The level model is a static non-public property, so it is set directly and no scene
            // load is needed; its id 2 becomes the PlayerPrefs key read below.
            typeof(LevelLoader).GetProperty("_levelModel", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, level);
            var mission = new GameObject("Mission").AddComponent<MissionPoint>();
            var goal = new GameObject("Goal", typeof(BoxCollider2D), typeof(MissionPointTrigger)).AddComponent<ParticleSystem>();
            goal.GetComponent<BoxCollider2D>().isTrigger = true;
            SetField(goal.gameObject.AddComponent<LevelIndexer>(), "_index", 1);
            var display = new GameObject("Status").AddComponent<MissionStatusDisplay>();
            var title = Text(display, "_title");
            var content = Text(display, "_content");
            var mark = new GameObject("New");
            SetField(display, "_newMark", mark);
            display.gameObject.SetActive(false);
            AddPersistentListener(Get<UnityEvent<Transform>>(mission, "_onMissionSuccess"), display, "UpdateStatus");
            mission.Init();
            // The player is put on the goal trigger at the origin, so one physics step is enough
            // to complete the mission.
            Player(0, 0);
            Step(0.01f);
            var seen = $"{mission.IsMissionDone} {display.gameObject.activeSelf} ";
            Run(5f);
            seen += $"{display.gameObject.activeSelf} {mark.activeSelf} {title.text} {content.text} {PlayerPrefs.GetInt("2")} ";
            display.UpdateStatus(goal.transform);
            seen += $"{PlayerPrefs.GetInt(LevelEnvironment.ProgressName)} {mark.activeSelf}";
            Assert.Equal("True False True True Point [B] Playtime: 00:00:05 2 4 False", seen);
        }

        [Fact]
        public void PauseStopsBeatMusicAndDrums()
        {
            RegisterScene("Equipment", () => { });
            StartRhythm();
            var pause = PauseMenu();
            var music = SoundPlayer.Current.MusicSource1;
            var log = "";
            Object.FindObjectOfType<RhythmInputCollection>().OnAnyDrumInput.AddListener(_ => log += "d");
            RhythmTimer.Current.OnTime.AddListener(() => log += "b");
            music.Play();
            pause.Toggle();
            Run(1f);
            PressKey("<Keyboard>/a");
            Assert.True(log == "" && !music.isPlaying && EventSystem.current.currentSelectedGameObject == pause.gameObject);
            pause.Toggle();
            Run(0.5f);
            PressKey("<Keyboard>/a");
            Assert.True(log == "bd" && music.isPlaying && !pause.gameObject.activeSelf);
            pause.Show();
            pause.ToMain();
            Step(0.01f);
            Assert.True(SceneManager.GetActiveScene().name == "Equipment" && Time.timeScale == 1);
        }

        [Fact]
        public void TutorialPanelWhilePlayerInside()
        {
            StartRhythm();
            var panel = new GameObject("Tutorial").AddComponent<TutorialUpdater>();
            Text(panel, "_title");
            var content = Text(panel, "_content");
            var keys = Text(panel, "_contentExplanation");
            var message = new GameObject("Canceled");
            SetField(panel, "_commandCanceledMessage", message);
            panel.gameObject.SetActive(false);
            var trigger = new GameObject("Trigger", typeof(BoxCollider2D)).AddComponent<TutorialUpdateTrigger>();
            trigger.GetComponent<BoxCollider2D>().isTrigger = true;
            SetField(trigger, "_actions", new[] { "Drum/Pata", "Drum/Pon" });
            var player = Player(0, 0);
            Step(0.01f);
            Assert.Equal("True <sprite name=\"drum-pata\"> / <sprite name=\"drum-pon\">|A / D",
                $"{panel.gameObject.activeSelf} {content.text}|{keys.text}");
            var shown = "";
            // A miss, a command, a hit in its turn, a command; then the player leaves and misses.
            foreach (var beats in new[] { "x", "aaaa", ".a", "aaaa", "", "x" })
            {
                // The empty entry only moves the player out of the trigger; Play("") spends no
                // time.
                if (beats == "")
                    player.position = new Vector3(5, 0);
                Play(beats);
                shown += message.activeSelf ? 1 : 0;
            }
            Assert.Equal("101000", shown);
            Assert.False(panel.gameObject.activeSelf);
        }

        [Fact]
        public void SpecialTutorialPhases()
        {
            StartRhythm();
            var tutorial = new GameObject("Special", typeof(Animator)).AddComponent<SpecialTutorial>();
            var text = Text(tutorial, "_text");
            SetField(tutorial, "_phaseTexts", new[] { "{Pata}{Pata}{Pata}{Pon}", "{Don}!", "{Don}{Don}", "{Pause} {Submit} {Foo}" });
            tutorial.gameObject.SetActive(false);
            SetField(RhythmCommand.Current.ComboManager, "_miracleChanceCount", 1);
            AddPersistentListener(Object.FindObjectOfType<RhythmInputMiracle>().OnMiracle, tutorial, "ToPhase4");
            tutorial.InitAndStart();
            var phases = text.text;
            // Chance, progress, cancel, chance, miracle; then cancel, chance and progress no longer count.
            foreach (var beats in new[] { "aaad", "....s", "x", "aaad", "....ssss", "xaaad....s" })
            {
                Play(beats);
                phases += "|" + text.text;
            }
            Assert.Equal("AAAD|S!|SS|AAAD|S!|P Enter {Foo}|P Enter {Foo}True", phases + tutorial.gameObject.activeSelf);
            Run(10f);
            Assert.False(tutorial.gameObject.activeSelf);
        }

        [Fact]
        public void HelpCyclesThreeScreens()
        {
            var help = new GameObject("Help").AddComponent<ToggleHelp>();
            var fields = new[] { "_keyGuideScreen", "_movesScreen", "_attacksScreen" };
            var screens = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                screens[i] = new GameObject(fields[i], typeof(RectTransform));
                screens[i].SetActive(i == 0);
                SetField(help, fields[i], screens[i].transform);
            }
            var shown = "";
            for (int i = 0; i < 4; i++)
            {
                help.Toggle();
                shown += string.Concat(screens.Select(s => s.activeSelf ? 1 : 0)) + " ";
            }
            Assert.Equal("010 001 100 010 ", shown);
        }
    }
}
