/*
 * Loads user music themes from a Themes folder next to the game's data folder. Each subfolder is
 * read as one theme: its four tracks are fetched as audio clips through local web requests, and
 * the set is validated into a MusicSetModel. Results go into a static list with a loaded flag, so
 * a later instance's Start can replay the cached list to listeners without reading again. Refresh
 * starts a fresh read, or cancels one in progress. Cancelling stops all coroutines and clears the
 * cache. Progress and errors go to the logger, and the refresh button reads Stop while a read
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.sources.ui;
using PataRoad.Core.Rhythm;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Assets.sources.@global.music
{
    public class MusicReader : MonoBehaviour
    {
        /// <summary>
        /// Static, like the theme list below, so the cache outlives this component across scene
        /// loads.
        /// </summary>
        private static bool _loaded { get; set; }
        private static readonly List<MusicSetModel> _allThemes = new();

        [SerializeField] private UnityEvent<IEnumerable<MusicSetModel>> _onThemeLoaded = new();
        [SerializeField] private UnityEvent _onCacheReset = new();
        [SerializeField] private UnityEvent _onCanceled = new();
        [SerializeField] private ResultLogger _logger;
        [SerializeField] private TextUpdater _refreshButtonText;

        private const string _themeDirectory = "Themes";

        /// <summary>
        /// Base file names, without extension, of the four tracks looked for in each theme folder.
        /// A .wav file is tried before an .ogg one.
        /// </summary>
        private const string _noCombo = "base";
        private const string _combo = "combo";
        private const string _miracleChance = "fever";
        private const string _miracle = "special";

        private bool _loading = false;
        
        private void Start()
        {
            // Registered before the cache is replayed, so the button text is reset after cached
            // and fresh loads alike.
            _onThemeLoaded.AddListener(_ =>
            {
                _refreshButtonText.SetText("Refresh");
            });
            
            // Without a finished earlier read nothing is announced, and reading waits for Refresh.
            if (!_loaded) return;
            _onThemeLoaded.Invoke(_allThemes);
            _logger.Append($"Loaded {_allThemes.Count} themes from cache.");
        }

        private void ReadAll()
        {
            _loading = true;
            // Takes the parent of the data folder, so Themes sits beside it rather than inside it.
            var directory = new DirectoryInfo(Application.dataPath).Parent;
            var themeDir = directory.GetDirectories(_themeDirectory);
            DirectoryInfo dir;

            // Creates the folder when it is absent. On IOException, reading stops as if canceled
            // and the error is logged.
            if (themeDir.Length < 1)
            {
                try
                {
                    dir = directory.CreateSubdirectory(_themeDirectory);
                }
                catch (IOException e)
                {
                    _logger.AppendError($"Cannot create {_themeDirectory}: {e.Message}");
                    _refreshButtonText.SetText("Refresh");
                    _onCanceled.Invoke();
                    _loading = false;
                    return;
                }
            }
            else
            {
                dir = themeDir[0];
            }

            _allThemes.Clear();

            // The folder scan runs as a coroutine so each clip request can be awaited across
            // frames. ReadAll itself returns at once.
            StartCoroutine(Core());

            IEnumerator Core()
            {
                foreach (var nextDir in dir.GetDirectories())
                {
                    // One slot per MusicType value, filled by ReadMusic at (int)musicType. A slot
                    // stays null when its track is missing or its request fails.
                    var result = new AudioClip[Enum.GetValues(typeof(MusicType)).Length];
                    yield return ReadMusic(nextDir, result);

                    var newMusicSet = MusicSetModel.ValidateAndCreate(nextDir.Name, result[0], result[1], result[2], result[3]);

                    // A folder whose set fails validation is logged and left out of the list.
                    if (newMusicSet != null)
                    {
                        _allThemes.Add(newMusicSet);
                        _logger.Append($"found {nextDir.Name}");
                    }
                    else
                    {
                        _logger.AppendError($"Error while reading {nextDir.Name}.");
                    }
                }
                // Reached only after every folder is processed. A cancel stops this coroutine
                // first, so neither the event nor the loaded flag happens then.
                _onThemeLoaded.Invoke(_allThemes);
                _loading = false;
                _loaded = true;
            }
        }

        private IEnumerator ReadMusic(DirectoryInfo directoryInfo, AudioClip[] result)
        {
            var files = directoryInfo.GetFiles();
            // A folder with fewer than four files is not read at all, which leaves every slot
            // null.
            if (files.Length >= 4)
            {
                // The four loads start together and are then awaited one by one, so this wait ends
                // only after all of them have finished.
                var noComboTask = StartCoroutine(Core(_noCombo, MusicType.NoCombo));
                var comboTask = StartCoroutine(Core(_combo, MusicType.Combo));
                var miracleChanceTask = StartCoroutine(Core(_miracleChance, MusicType.MiracleChance));
                var miracleTask = StartCoroutine(Core(_miracle, MusicType.Miracle));

                yield return noComboTask;
                yield return comboTask;
                yield return miracleChanceTask;
                yield return miracleTask;
            }

            IEnumerator Core(string fileName, MusicType musicType)
            {
                // Names are compared exactly, so the base name and extension must match character
                // for character.
                var file = files.SingleOrDefault(f => f.Name == fileName + ".wav");
                var format = AudioType.WAV;
                if (file == null)
                {
                    file = files.SingleOrDefault(f => f.Name == fileName + ".ogg");
                    format = AudioType.OGGVORBIS;
                }

                if (file != null)
                {
                    // A file URI lets the web request read the local file.
                    var uri = new Uri(file.FullName);

                    using (var req = UnityWebRequestMultimedia.GetAudioClip(uri, format))
                    {
                        yield return req.SendWebRequest();

                        if (req.result == UnityWebRequest.Result.Success)
                        {
                            result[(int)musicType] = DownloadHandlerAudioClip.GetContent(req);
                        }
                        else
                        {
                            _logger.AppendError($"Failed to get request from {uri.AbsolutePath} with error {req.result}");
                            yield return null;
                        }
                    }
                }
                else
                {
                    _logger.AppendError($"cannot find file {fileName} from {directoryInfo.FullName}");
                    yield return null;
                }
            }
        }

        public void Refresh()
        {
            // While a read runs, the same button acts as Stop.
            if (_loading)
            {
                CancelReading();
                return;
            }

            // The cache is dropped and listeners are told before rereading, so they can clear what
            // they show.
            _loading = true;
            _loaded = false;
            _allThemes.Clear();
            _onCacheReset.Invoke();
            _refreshButtonText.SetText("Stop");

            ReadAll();
        }

        public void CancelReading()
        {
            // Stops the folder scan and every clip request started on this component.
            StopAllCoroutines();
            _refreshButtonText.SetText("Refresh");
            _logger.AppendError("Reading has been canceled.");
            _onCanceled.Invoke();
            _loading = false;
            _loaded = false;
            _allThemes.Clear();
        }
    }
}
