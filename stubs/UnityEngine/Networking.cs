// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): just what the game's scripts call.
// Only file URIs of WAV (NAudio) and Ogg Vorbis (NVorbis) audio; the file is read and decoded at SendWebRequest,
// and a coroutine yielding the operation goes on at the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;
using NVorbis;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private readonly Uri _uri;
        private readonly AudioType _audioType;
        private AudioClip _clip;

        internal UnityWebRequest(Uri uri, AudioType audioType)
        {
            _uri = uri;
            _audioType = audioType;
        }

        public Result result { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            result = Read();
            var operation = new UnityWebRequestAsyncOperation();
            operation.Complete();
            return operation;
        }

        private Result Read()
        {
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(_uri.LocalPath);
            }
            catch (Exception)
            {
                return Result.ConnectionError;
            }
            try
            {
                var samples = new List<float>();
                var buffer = new float[4096];
                int read, channels = 0, frequency = 0;
                if (_audioType == AudioType.WAV)
                {
                    using var reader = new WaveFileReader(new MemoryStream(bytes));
                    var provider = reader.ToSampleProvider();
                    (channels, frequency) = (reader.WaveFormat.Channels, reader.WaveFormat.SampleRate);
                    while ((read = provider.Read(buffer, 0, buffer.Length)) > 0)
                        samples.AddRange(buffer[..read]);
                }
                else if (_audioType == AudioType.OGGVORBIS)
                {
                    using var reader = new VorbisReader(new MemoryStream(bytes), true);
                    (channels, frequency) = (reader.Channels, reader.SampleRate);
                    while ((read = reader.ReadSamples(buffer, 0, buffer.Length)) > 0)
                        samples.AddRange(buffer[..read]);
                }
                // An audio type other than WAV or Ogg Vorbis reads no samples and ends here as
                // DataProcessingError, where Unity decodes further types such as MPEG.
                if (samples.Count == 0)
                    return Result.DataProcessingError;
                _clip = AudioClip.Create(Path.GetFileNameWithoutExtension(_uri.LocalPath), samples.Count / channels, channels, frequency, false);
                _clip.SetData(samples.ToArray(), 0);
                return Result.Success;
            }
            catch (Exception)
            {
                return Result.DataProcessingError;
            }
        }

        internal AudioClip Clip => _clip;

        /// <summary>
        /// This stub's Dispose does nothing, while Unity's frees the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(Uri uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, audioType);
        }
    }

    public class DownloadHandlerAudioClip
    {
        public static AudioClip GetContent(UnityWebRequest www)
        {
            return www.Clip;
        }
    }
}
