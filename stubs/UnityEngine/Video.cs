/*
 * Stand-in for UnityEngine.Video.VideoPlayer: Prepare opens the URL (over HTTP through WWW),
 * takes the duration from the MP4 header (the mvhd box) and then plays by the frame clock at
 * 30 frames a second; a URL that cannot be opened or read raises errorReceived.
 */
using System;
using System.Text;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAudioOutputMode { None, AudioSource, Direct }

    public class VideoPlayer : MonoBehaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public event EventHandler prepareCompleted, loopPointReached, seekCompleted, started, frameDropped;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        public string url;
        public bool playOnAwake = true;
        public VideoSource source;
        public VideoAudioOutputMode audioOutputMode;
        /// <summary>
        /// The body is empty in this stub, so no audio is routed to the given source, unlike Unity,
        /// which sends the chosen track to that AudioSource.
        /// </summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        WWW fetch;
        double duration = -1, position;
        bool playing, playWhenPrepared;
        Texture2D frameTexture;

        public bool isPrepared { get { return duration >= 0; } }
        public bool isPlaying { get { return playing; } }
        public double length { get { return Math.Max(0, duration); } }
        /// <summary>
        /// This stub always reports 30 frames a second, whereas Unity reports the frame rate of the
        /// prepared video.
        /// </summary>
        public float frameRate { get { return 30f; } }
        public ulong frameCount { get { return (ulong)(length * frameRate); } }
        public Texture texture { get { return isPrepared ? frameTexture : null; } }
        public double time
        {
            get { return position; }
            set { position = Math.Max(0, Math.Min(value, length)); seekCompleted?.Invoke(this); }
        }
        public long frame { get { return (long)(position * frameRate); } set { time = value / (double)frameRate; } }

        public void Prepare()
        {
            if (string.IsNullOrEmpty(url)) { errorReceived?.Invoke(this, "No URL"); return; }
            if (fetch != null && fetch.url == url) return;
            fetch = new WWW(url);
            duration = -1;
            position = 0;
        }
        public void Play()
        {
            if (!isPrepared) { playWhenPrepared = true; Prepare(); return; }
            if (position >= length) position = 0;
            playing = true;
            started?.Invoke(this);
        }
        public void Pause() { playing = false; playWhenPrepared = false; }
        public void Stop() { playing = false; playWhenPrepared = false; position = 0; }

        void Update()
        {
            if (fetch != null && fetch.isDone && !isPrepared)
            {
                WWW done = fetch;
                double d = done.error == null ? ReadDuration(done.bytes) : -1;
                if (d < 0)
                {
                    fetch = null;
                    errorReceived?.Invoke(this, done.error ?? "Not an MP4 video: " + url);
                    return;
                }
                duration = d;
                frameTexture = new Texture2D(1280, 720) { name = url };
                prepareCompleted?.Invoke(this);
                if (playWhenPrepared) { playWhenPrepared = false; Play(); }
            }
            if (!playing) return;
            position = Math.Min(length, position + Time.deltaTime);
            // This stub raises frameReady on every playing frame, whereas Unity raises it only
            // when sendFrameReadyEvents is set.
            frameReady?.Invoke(this, frame);
            if (position < length) return;
            playing = false;
            loopPointReached?.Invoke(this);
        }

        /// <summary>Seconds from the mvhd box of an MP4, or -1.</summary>
        static double ReadDuration(byte[] data)
        {
            for (int i = 4; i + 28 <= data.Length; i++)
            {
                if (Encoding.ASCII.GetString(data, i, 4) != "mvhd") continue;
                int v = data[i + 4];
                int at = i + 8 + (v == 1 ? 16 : 8);
                uint scale = BigEndian(data, at, 4);
                ulong dur = v == 1 ? ((ulong)BigEndian(data, at + 4, 4) << 32) | BigEndian(data, at + 8, 4) : BigEndian(data, at + 4, 4);
                return scale == 0 ? -1 : dur / (double)scale;
            }
            return -1;
        }
        static uint BigEndian(byte[] d, int at, int n)
        {
            uint r = 0;
            for (int k = 0; k < n && at + k < d.Length; k++) r = r << 8 | d[at + k];
            return r;
        }
    }
}
