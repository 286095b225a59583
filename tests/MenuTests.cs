/*
 * Tests of the level list, the default music loader and the file-based MusicReader. Scenes are
 * built with UiTests helpers and filled from Host assets registered under the keys "Level" and
 * "Music". LevelListDisplay keeps a static cache of levels that stays alive between loads, so the
 * tests clear it first and check when it is filled.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.sources.@global.music;
using Assets.sources.levels.list;
using Assets.sources.levels.mission;
using Assets.sources.levels.music;
using Assets.sources.ui;
using NAudio.Wave;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Events;
using Xunit;
using static Tests.UiTests;
using Object = UnityEngine.Object;

namespace Tests
{
    public class MenuTests : EngineTest
    {
        /// <summary>
        /// Looks up a private instance UnityEvent by field name and adds a persistent listener that
        /// calls the target method by name.
        /// </summary>
        private static void Wire(Object source, string e, Object target, string method) => Host.AddPersistentListener(
            (UnityEventBase)source.GetType().GetField(e, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(source), target, method);

        private static void AddLevel(int id)
        {
            // Each level map has two stages with indexes 0 and 1, shown as A and B in the list
            // rows.
            var map = Host.Prefab("Map");
            for (int i = 0; i < 2; i++)
            {
                Set(Host.Prefab("Stage", typeof(LevelIndexer)).GetComponent<LevelIndexer>(), "_index", i).transform.SetParent(map.transform);
            }
            Host.RegisterAsset("Level", Set(ScriptableObject.CreateInstance<LevelModel>(), "_id", id, "_name", "L" + id, "_mapObject", map));
        }

        [Fact]
        public void LevelListShowsUnlockedLevelsWithClearedStages()
        {
            // Clears the static level cache so levels from earlier tests cannot appear.
            typeof(LevelListDisplay).GetProperty("_allLevels", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            AddLevel(0);
            AddLevel(1);
            LevelListDisplay list = null;
            Action scene = () =>
            {
                list = List<LevelListDisplay>(typeof(LevelListElementData), out _, out var row);
                Set(row.GetComponent<LevelListElementData>(), "_levels", Set(new TextUpdater(), "_text", row.AddComponent<TextMeshProUGUI>()));
            };
            LoadScene(scene);
            // With no saved progress only L0 is unlocked, and the load sets "Progress" to 1.
            Assert.Equal(new[] { "L0" }, Labels(list));
            Assert.Equal(1, PlayerPrefs.GetInt("Progress"));
            // Added after the first load: not in the cache.
            AddLevel(2);
            // Progress 3 and a value of 2 under key "0" make L0's row show A grey and B bold,
            // while L1 shows both grey.
            PlayerPrefs.SetInt("Progress", 3);
            PlayerPrefs.SetInt("0", 2);
            LoadScene(scene);
            Assert.Equal(new[] { "L0", "L1" }, Labels(list));
            Assert.Equal(new[] { "<color=#a0a0a0>A</color><b>B</b>", "<color=#a0a0a0>A</color><color=#a0a0a0>B</color>" },
                Rows(list).Select(r => r.GetComponent<TextMeshProUGUI>().text));
            Assert.Equal(0, list.CurrentModel.Id);
            // A second screen's load that ends after the first filled the cache lists too.
            list.ClearContents();
            Host.Step(0.01f);
            typeof(LevelListDisplay).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(list, new object[] { Addressables.LoadAssetsAsync<LevelModel>("Level") });
            Assert.Equal(new[] { "L0", "L1" }, Labels(list));
        }

        [Fact]
        public void DefaultMusicLoaderListsDefaultThenThemes()
        {
            // One tiny clip fills all four slots of both themes.
            var clip = AudioClip.Create("c", 1, 1, 8000, false);
            foreach (var name in new[] { "Drums", "Horns" })
            {
                Host.RegisterAsset("Music", Set(ScriptableObject.CreateInstance<DefaultMusicScript>(), "_name", name,
                    "_noCombo", clip, "_combo", clip, "_miracleChance", clip, "_miracle", clip));
            }
            MusicThemeDisplay list = null;
            LoadScene(() => Add<DefaultMusicLoader>(null, "_updateTarget", list = List<MusicThemeDisplay>(typeof(MusicScrollElementData), out _, out _)));
            Host.Step(0.01f);
            // "Default" comes before the registered themes, and selecting it gives no model.
            Assert.Equal(new[] { "Default", "Drums", "Horns" }, Labels(list));
            list.SetCurrentAsSelected();
            Assert.Null(list.CurrentModel);
        }

        [Fact]
        public void MusicReaderReadsThemesStopsAndAnnouncesItsCache()
        {
            // dataPath is moved into a temp folder so the reader makes Themes beside it under
            // root; both are restored and deleted at the end.
            var root = Directory.CreateTempSubdirectory().FullName;
            var dataPath = Application.dataPath;
            Application.dataPath = Path.Combine(root, "Data");
            MusicReader reader = null;
            MusicThemeDisplay list = null;
            TextMeshProUGUI log = null, button = null;
            Action scene = () =>
            {
                list = List<MusicThemeDisplay>(typeof(MusicScrollElementData), out _, out _);
                log = Add<TextMeshProUGUI>(null);
                button = Add<TextMeshProUGUI>(null);
                reader = Add<MusicReader>(null, "_logger", Add<ResultLogger>(null, "_resultText", log),
                    "_refreshButtonText", Set(new TextUpdater(), "_text", button));
                Wire(reader, "_onThemeLoaded", list, "UpdateContents");
                Wire(reader, "_onCacheReset", list, "ClearContents");
                Wire(reader, "_onCanceled", list, "MarkAsCanceled");
            };
            LoadScene(scene);
            // A first Refresh with nothing on disk creates the Themes folder and shows "No theme
            // found.".
            reader.Refresh();
            Assert.True(Directory.Exists(Path.Combine(root, "Themes")));
            Assert.Equal("No theme found.", FirstText(list).text);

            // Good has base, combo, fever and special, while Bad has notes in place of special and
            // has to fail. Each file is a short silent 8000 Hz 16-bit mono WAV.
            foreach (var file in "Good/base Good/combo Good/fever Good/special Bad/base Bad/combo Bad/fever Bad/notes".Split(' '))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, "Themes", file)));
                using var writer = new WaveFileWriter(Path.Combine(root, "Themes", file + ".wav"), new WaveFormat(8000, 16, 1));
                writer.Write(new byte[20], 0, 20);
            }
            // While reading runs the button reads Stop; one second later Good is listed, Bad is
            // logged as an error, and the button reads Refresh again.
            reader.Refresh();
            Assert.Equal("Stop", button.text);
            Host.Run(1f);
            Assert.Equal(new[] { "Good" }, Labels(list));
            Assert.Contains("found Good", log.text);
            Assert.Contains("Error while reading Bad.", log.text);
            Assert.Equal("Refresh", button.text);

            // A second Refresh while reading cancels it: the log ends with the cancel message and
            // the list shows "Loading canceled." with no rows.
            reader.Refresh();
            reader.Refresh();
            Host.Run(1f);
            Assert.Equal("Refresh", button.text);
            Assert.EndsWith("Reading has been canceled.</color>", log.text);
            Assert.Equal("Loading canceled.", FirstText(list).text);
            Assert.Empty(Rows(list));

            // A finished read is kept, so reloading the scene lists Good straight from the cache.
            reader.Refresh();
            Host.Run(1f);
            LoadScene(scene);
            Assert.Equal(new[] { "Good" }, Labels(list));
            Assert.Equal("<color=#000000>Loaded 1 themes from cache.</color>", log.text);
            Application.dataPath = dataPath;
            Directory.Delete(root, true);
        }
    }
}
