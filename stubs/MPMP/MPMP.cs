// Stand-in for the MPMP media player component (monoflow.MPMP): Load opens videoPath through the player's
// Java side (org.monoflow.media.MPMP: a local file, or the video/audio addresses that the app joins with
// its token, asked for on a worker thread; results applied on the main thread). A path that cannot be
// opened fails (IsLoading false, nothing plays, loadError says why, an error is logged). Once loaded it
// starts after the start delay when autoPlay is on; its position runs with Time.deltaTime while playing,
// up to the duration the MPMP_DURATION_SECONDS setting gives (default 60), where it ends. Positions and
// durations are in seconds; the volume (0..1) is kept.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace monoflow
{
    public class MPMP : MonoBehaviour
    {
        enum State { Idle, Loading, Ready, Playing, Paused, Ended, Failed }

        public string videoPath;
        public bool autoPlay = true;
        float vol = 1f;
        State state;
        float position, duration, startAt = -1f;
        bool playWhenReady;
        int loadId;

        public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
        // Why the last Load failed; null while it has not.
        public string loadError { get; private set; }

        public static float DurationSetting
        {
            get
            {
                float d;
                var s = Environment.GetEnvironmentVariable("MPMP_DURATION_SECONDS");
                return s != null && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d) && d > 0f ? d : 60f;
            }
        }

        public void Load()
        {
            int id = ++loadId;
            string path = videoPath;
            state = State.Loading; position = 0f; duration = 0f; startAt = -1f; playWhenReady = autoPlay; loadError = null;
            float delay = org.monoflow.media.MPMP.BeginLoad(this);
            var worker = new Thread(() =>
            {
                string error;
                var stream = org.monoflow.media.MPMP.Open(path, out error);
                Engine.Post(() => Loaded(id, stream, error, delay));
            }) { IsBackground = true };
            worker.Start();
        }

        void Loaded(int id, org.monoflow.media.MPMP.Stream stream, string error, float delay)
        {
            if (!this || id != loadId) return;
            if (stream == null)
            {
                state = State.Failed; loadError = error;
                Debug.LogError("MPMP: cannot load " + videoPath + ": " + error);
                return;
            }
            org.monoflow.media.MPMP.Opened(this, stream);
            state = State.Ready; duration = DurationSetting;
            if (playWhenReady) { if (delay > 0f) startAt = Time.time + delay; else state = State.Playing; }
        }

        public void Play()
        {
            if (state == State.Loading) playWhenReady = true;
            else if (state == State.Ended) { position = 0f; state = State.Playing; }
            else if (state == State.Ready || state == State.Paused) { startAt = -1f; state = State.Playing; }
        }

        public void Pause()
        {
            if (state == State.Loading) playWhenReady = false;
            else if (state == State.Playing || state == State.Ready) { startAt = -1f; state = State.Paused; }
        }

        // Stops and unloads (the Java side's Stop reaches here): Load again to play.
        public void Stop()
        {
            loadId++; state = State.Idle; position = 0f; duration = 0f; startAt = -1f; playWhenReady = false;
            org.monoflow.media.MPMP.Closed(this);
        }

        public void SeekTo(float seconds)
        {
            if (state != State.Ready && state != State.Playing && state != State.Paused && state != State.Ended) return;
            position = float.IsNaN(seconds) ? 0f : Math.Max(0f, Math.Min(duration, seconds));
            if (state == State.Ended && position < duration) state = State.Paused;
        }

        public bool IsPlaying() { return state == State.Playing; }
        public bool IsPaused() { return state == State.Paused; }
        public bool IsLoading() { return state == State.Loading; }
        public float GetDuration() { return duration; }
        public float GetCurrentPosition() { return position; }

        void Update()
        {
            if (state == State.Ready && startAt >= 0f && Time.time >= startAt) { startAt = -1f; state = State.Playing; }
            else if (state == State.Playing)
            {
                position += Time.deltaTime;
                if (position >= duration) { position = duration; state = State.Ended; }
            }
        }

        void OnDestroy() { loadId++; org.monoflow.media.MPMP.Closed(this); }
    }
}
