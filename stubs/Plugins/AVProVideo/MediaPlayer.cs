/*
 * Stand-in for AVPro Video's MediaPlayer and DisplayUGUI (RenderHeads.Media.AVProVideo). The
 * player plays through a UnityEngine.Video.VideoPlayer on its own object, added on first open:
 * open sets its URL and prepares it; ready fires MetaDataReady and ReadyToPlay (then plays if
 * autoPlay), the first play Started and FirstFrameReady, the end FinishedPlaying, a failed open
 * Error (LoadFailed). Stop goes back to the start; the video stays open.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Video;

namespace RenderHeads.Media.AVProVideo
{
    public interface IMediaControl
    {
        bool CanPlay();
        bool IsPlaying();
        void Rewind();
        float GetCurrentTimeMs();
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
    }

    [Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        /// <summary>
        /// This stub never raises Stalled or Unstalled, while AVPro raises them when playback
        /// stalls and when it goes on again.
        /// </summary>
        public enum EventType { MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Stalled, Unstalled, Error }
    }

    public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToStreamingAssetsFolder, RelativeToPeristentDataFolder }

        public string m_VideoPath;
        public bool m_AutoStart = true;

        VideoPlayer player;
        MediaPlayerEvent events;
        bool opening, ready, started;

        public IMediaControl Control { get { return this; } }
        public IMediaInfo Info { get { return this; } }
        public MediaPlayerEvent Events { get { return events ?? (events = new MediaPlayerEvent()); } }
        internal Texture Frame { get { return ready ? player.texture : null; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            if (string.IsNullOrEmpty(path)) return false;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            if (player == null)
            {
                player = GetComponent<VideoPlayer>();
                if (player == null) player = gameObject.AddComponent<VideoPlayer>();
                player.playOnAwake = false;
                player.prepareCompleted += OnPrepared;
                player.loopPointReached += p => Fire(MediaPlayerEvent.EventType.FinishedPlaying);
                player.errorReceived += OnError;
            }
            string url = location == FileLocation.RelativeToStreamingAssetsFolder ? Path.Combine(Application.streamingAssetsPath, path)
                : location == FileLocation.RelativeToPeristentDataFolder ? Path.Combine(Application.persistentDataPath, path) : path;
            // The VideoPlayer keeps a video it prepared, so opening it again is ready at once.
            bool again = player.isPrepared && player.url == url;
            player.Stop();
            player.url = url;
            opening = true;
            ready = started = false;
            if (again) OnPrepared(player); else player.Prepare();
            return true;
        }

        public void Play()
        {
            if (!ready) return;
            player.Play();
            if (started) return;
            started = true;
            // Here Started and FirstFrameReady both fire on the first Play after the video is
            // prepared, while AVPro raises FirstFrameReady only once the first frame has been
            // decoded and can be shown.
            Fire(MediaPlayerEvent.EventType.Started);
            Fire(MediaPlayerEvent.EventType.FirstFrameReady);
        }

        public void Pause() { if (player != null) player.Pause(); }

        public void Stop()
        {
            started = false;
            if (player != null) player.Stop();
        }

        void OnPrepared(VideoPlayer source)
        {
            if (!opening) return;
            opening = false;
            ready = true;
            Fire(MediaPlayerEvent.EventType.MetaDataReady);
            Fire(MediaPlayerEvent.EventType.ReadyToPlay);
            if (m_AutoStart) Play();
        }

        void OnError(VideoPlayer source, string message)
        {
            if (!opening) return;
            opening = false;
            Fire(MediaPlayerEvent.EventType.Error, ErrorCode.LoadFailed);
        }

        void Fire(MediaPlayerEvent.EventType type, ErrorCode code = ErrorCode.None) { Events.Invoke(this, type, code); }

        bool IMediaControl.CanPlay() { return ready; }
        bool IMediaControl.IsPlaying() { return player != null && player.isPlaying; }
        void IMediaControl.Rewind() { if (player != null) player.time = 0; }
        float IMediaControl.GetCurrentTimeMs() { return player == null ? 0 : (float)(player.time * 1000); }
        float IMediaInfo.GetDurationMs() { return ready ? (float)(player.length * 1000) : 0; }
    }

    /// <summary>Shows the current frame of its player.</summary>
    public class DisplayUGUI : RawImage
    {
        public MediaPlayer _mediaPlayer;

        void LateUpdate() { texture = _mediaPlayer != null ? _mediaPlayer.Frame : null; }
    }
}
