// Stand-in for NatCorder (NatCorderU), a video-recording device plugin that is not rebuilt: it keeps
// the timestamps of the committed frames and audio samples and, on stop, writes them to a file under
// persistentDataPath and calls back with that file's path.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace NatCorderU
{
    public delegate void RecordingCallback(string path);
}

namespace NatCorderU.Core
{
    public enum Container { MP4 }

    public class VideoFormat
    {
        public readonly int width, height, framerate, bitrate, keyframeInterval;
        public VideoFormat(int width, int height, int framerate, int bitrate, int keyframeInterval)
        {
            this.width = width;
            this.height = height;
            this.framerate = framerate;
            this.bitrate = bitrate;
            this.keyframeInterval = keyframeInterval;
        }
    }

    public class AudioFormat
    {
        public readonly int sampleRate, channelCount;
        public AudioFormat(int sampleRate, int channelCount)
        {
            this.sampleRate = sampleRate;
            this.channelCount = channelCount;
        }
    }

    public static class NatCorder
    {
        static readonly List<string> lines = new List<string>();
        static RecordingCallback callback;

        public static bool IsRecording { get; private set; }

        public static void StartRecording(Container container, VideoFormat videoFormat, AudioFormat audioFormat, RecordingCallback recordingCallback)
        {
            if (IsRecording)
            {
                Debug.Log("NatCorder: already recording, start refused");
                return;
            }
            lines.Clear();
            lines.Add($"{container} {videoFormat.width}x{videoFormat.height} {videoFormat.framerate} fps, audio {audioFormat.sampleRate} Hz x{audioFormat.channelCount}");
            callback = recordingCallback;
            IsRecording = true;
        }

        /// <summary>
        /// Each call makes a new texture of the screen's size.
        /// </summary>
        public static RenderTexture AcquireFrame() => new RenderTexture(Screen.width, Screen.height, 0);

        public static void CommitFrame(RenderTexture frame, long timestamp) => lines.Add("frame " + timestamp);

        public static void CommitSamples(float[] samples, long timestamp) => lines.Add("samples " + samples.Length + " " + timestamp);

        public static void StopRecording()
        {
            if (!IsRecording) return;
            IsRecording = false;
            var path = Path.Combine(Application.persistentDataPath, "recording-" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + ".txt");
            // Writes plain text lines of timestamps, where NatCorder writes an MP4 video file.
            File.WriteAllLines(path, lines);
            callback?.Invoke(path);
        }
    }
}

namespace NatCorderU.Core.Clocks
{
    public interface IClock
    {
        long CurrentTimestamp { get; }
    }

    /// <summary>Nanoseconds of the engine's real time since the clock's first reading.</summary>
    public class RealtimeClock : IClock
    {
        float? start;
        public long CurrentTimestamp => (long)((Time.realtimeSinceStartup - (start ??= Time.realtimeSinceStartup)) * 1e9);
    }
}
