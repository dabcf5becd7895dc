// Each test is a fresh run of the program: a new engine state and app singletons, a temporary PlayerPrefs file and
// phone storage folder, the host's scenes registered. Tests run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class EngineTest : IDisposable
    {
        protected readonly string Dir = Path.Combine(Path.GetTempPath(), "vrcinema-test-" + Guid.NewGuid().ToString("N"));
        protected string Storage { get { return Path.Combine(Dir, "storage"); } }

        protected EngineTest()
        {
            Directory.CreateDirectory(Storage);
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Dir, "prefs.txt"));
            Environment.SetEnvironmentVariable("PHONE_STORAGE", Storage);
            // The video service stand-in, once per test run, on a free 127.0.0.1 port; the ping goes to this machine.
            Environment.SetEnvironmentVariable("ELREVAN_YOUTUBE_API_URL", VideoService.Start());
            Environment.SetEnvironmentVariable("ELREVAN_PING_ADDRESS", "127.0.0.1");
            Application.OpenedURLs.Clear();
            SystemInfo.supportsGyroscope = true;
            NewRun();
        }

        // A new run of the app on the same phone (the same PlayerPrefs file and storage): a new engine, the
        // scripts' statics at their start values, the host's scenes registered.
        protected static void NewRun()
        {
            Engine.Reset();
            // The app's plain singletons live as long as the process: a new run of the app starts them afresh.
            foreach (var type in new[] { typeof(SourceList), typeof(YouTubeStreamInfoList), typeof(YouTubeCateInfoList), typeof(CountryCodeHandler),
                typeof(VideoProcessStatusHandler), typeof(YouTubeStreamInfoHandler), typeof(LocalFileInfoList), typeof(FolderFileControl), typeof(LocalFileSearch),
                typeof(ElrevanVideoControl).GetNestedType("CountryCodeInitStateKeeper", BindingFlags.NonPublic) })
                type.GetFields(BindingFlags.NonPublic | BindingFlags.Static).First(f => f.FieldType == type).SetValue(null, null);
            // So are the gyro drift estimate's statics: its head samples, speed and angle (a head turned steadily in the last test is no drift of this run).
            foreach (var f in typeof(ElrevanGyroCalibration).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                if (f.FieldType == typeof(System.Collections.Queue)) ((System.Collections.Queue)f.GetValue(null)).Clear();
                else if (f.Name != "Threshold") f.SetValue(null, Activator.CreateInstance(f.FieldType));
            // And the scripts' static flags and modes, at their start values.
            ElrevanVideoControlBar.sceneMode = ElrevanSceneSetting.SceneMode.CINEMA;
            ElrevanGampadSetting.isWizardOn = false;
            ElrevanShowGazePointControl.isInputConfigLoad = false;
            ElrevanShowGazePointControl.isVideoCtrlBarExecuted = false;
            ElrevanStartControl.VRMode = true;
            ElrevanStartControl.GyroDetect = true;
            ElrevanSceneSetting.Scene = ElrevanSceneSetting.CinemaScene.IMAX;
            ElrevanSceneSetting.Seat = ElrevanSceneSetting.IMAXSeat.CENTER;
            GazeInputModule.ResetGaze();
            Scenes.Register();
        }

        protected static GameObject Find(string path) { return GameObject.Find(path); }
        protected static bool RunUntil(Func<bool> until, float seconds = 10f) { return Engine.RunUntil(until, seconds); }
        // Runs until the fade out and in of a theatre change is over.
        protected static void Settle()
        {
            var fade = UnityEngine.Object.FindObjectOfType<ElrevanFadeControl>();
            Assert.True(RunUntil(() => fade.GetFadeEndFlag() && fade.fadeImage.GetComponent<Image>().color.a <= 0f, 5));
        }
        // A run starts in the IMAX theatre, where VR shows the FREE panel in place of the list: once the first
        // recenter's fade is over, the user takes the panel's button to the regular theatre.
        protected static void Regular()
        {
            Settle();
            Find("SceneSettings/CanvasFreeVersion/Panel/Button").GetComponent<Button>().onClick.Invoke();
            Settle();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
