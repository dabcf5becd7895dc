// J11, J12, J13, J26: playing a local video from the VR list and an online one from the 2D screen, the
// control bar, the error paths, and the player engine and start delay.
using System.Collections.Generic;
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Bar, Click, Player, WaitPlaying and SearchOnline2D are public and static, so
    /// PlaybackSettingsTests can use them through its own instance of this class. Dispose runs the
    /// cleanups registered by Environment before the base class's disposal.
    /// </summary>
    public class PlaybackTests : EngineTest
    {
        public const string Bar = "VideoControlBarSystem/CanvasForVideoControlBar/";
        /// <summary>
        /// The object at the path must exist and carry a Button. Its onClick runs directly, without
        /// gaze or pointer input.
        /// </summary>
        public static void Click(string path) { Find(path).GetComponent<Button>().onClick.Invoke(); }
        /// <summary>
        /// The first MPMP found in the scene, or null when none exists.
        /// </summary>
        public static monoflow.MPMP Player() { return Object.FindObjectOfType<monoflow.MPMP>(); }
        /// <summary>
        /// True once a player exists and reports playing within 10 s. Both checks are needed
        /// because the player object may not exist yet right after the click.
        /// </summary>
        public static bool WaitPlaying() { return RunUntil(() => Player() != null && Player().IsPlaying(), 10); }

        // The VR list of a storage folder with one video: the user recenters, takes the regular theatre
        // (the FREE panel of the IMAX start) and opens the folder, whose thumbnail shows; returns the file's path.
        public string OpenVrFolder(string file = "clip.mp4")
        {
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            // The file sits in a "PlaybackMovies" folder under Storage, and the list below shows
            // that folder with its count of videos.
            var path = Path.Combine(Storage, "PlaybackMovies", file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The content is 16 zero bytes. Its name is what the list must show once the folder is
            // opened.
            File.WriteAllBytes(path, new byte[16]);
            Engine.LoadScene(Scenes.Cinema);
            Engine.RunFrames(2);
            // The recenter is clicked first, and the theatre choice follows in Regular.
            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Regular();
            var items = Object.FindObjectOfType<ElrevanVideoControl>().videoSelects;
            int folder = -1;
            // The index is assigned inside the predicate, so it is -1 while no active item reads
            // "PlaybackMovies(1)" and is set once one does.
            Assert.True(RunUntil(() => (folder = System.Array.FindIndex(items, v => v.activeInHierarchy && v.transform.Find("Description/Image/Text").GetComponent<Text>().text == "PlaybackMovies(1)")) >= 0, 10));
            items[folder].transform.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
            // After the folder opens, the first item must show the file name.
            Assert.Equal(file, items[0].transform.Find("Description/Image/Text").GetComponent<Text>().text);
            // Waits for item 0's thumbnail, so the list has settled before the caller clicks V0.
            Assert.True(RunUntil(() => ElrevanVideoControl.VideoList.getThumbnail(0) != null, 5));
            return path;
        }

        // The 2D screen (no gyro): the online source, a keyword searched; returns the list's content.
        public static Transform SearchOnline2D(string keyword)
        {
            // Set before the scene loads, so the cinema scene starts in its 2D screen layout.
            SystemInfo.supportsGyroscope = false;
            Engine.LoadScene(Scenes.Cinema);
            const string screen = "VideoSelectControlSystem/CanvasFor2DScreen/";
            Assert.True(RunUntil(() => Find(screen + "SourcePanel/YouTubeButton") != null, 10));
            // Waits two frames after the source button appears before clicking it.
            Engine.RunFrames(2);
            Click(screen + "SourcePanel/YouTubeButton");
            var content = Find(screen + "VideoListScrollView/Viewport/Content").transform;
            // Result items are named by index, so "0" is the first result.
            Assert.True(RunUntil(() => content.Find("0") != null, 10));
            if (keyword != null)
            {
                Click(screen + "ToolPanel/SearchButton");
                Find(screen + "SearchPanel/InputField").GetComponent<InputField>().text = keyword;
                Click(screen + "SearchPanel/SearchButton");
                // Waits until the first result's label contains the keyword, which shows the
                // search results have replaced the default list.
                Assert.True(RunUntil(() => content.Find("0/Button/Text") != null && content.Find("0/Button/Text").GetComponent<Text>().text.Contains(keyword), 10));
            }
            return content;
        }

        /// <summary>
        /// Stores each status it is told about in arrival order, so tests can assert the whole
        /// sequence.
        /// </summary>
        class Recorder : VideoPrepareProcessListener
        {
            public readonly List<VideoPrepareStatus> Heard = new List<VideoPrepareStatus>();
            public void UpdateStatus(VideoPrepareProcessBroadcaster b, VideoPrepareStatus s) { Heard.Add(s); }
        }

        [Fact]
        public void LocalVideoPlaysFromTheVrListAndTheBarControlsItUntilExit()
        {
            // Gives a 100 s video, which the bar shows as "01:40".
            Environment("MPMP_DURATION_SECONDS", "100");
            var path = OpenVrFolder();
            Click("VideoSelectControlSystem/CanvasForVideoPath/Panel/VideoList/V0/PlayButton");
            Assert.True(WaitPlaying());
            var player = Player();
            Assert.Equal(path, player.videoPath);
            Assert.False(Find("VideoSelectControlSystem"));
            // Each play raises PlayCounts by one: 1 here and 2 after the second play.
            Assert.True(RunUntil(() => PlayerPrefs.GetInt("PlayCounts") == 1, 2));

            Click("VideoControlBarSystem/CanvasForWakeandBack/WakeandBack");
            Assert.Equal("clip.mp4", Find(Bar + "PlayPanel/VideoName").GetComponent<Text>().text);
            Assert.Equal("01:40", Find(Bar + "PlayPanel/VideoDuration").GetComponent<Text>().text);
            Click(Bar + "PlayPanel/PlayPause");
            Assert.True(player.IsPaused());
            Click(Bar + "PlayPanel/PlayPause");
            Assert.True(player.IsPlaying());
            Click(Bar + "VolPanel/VolDown");
            // One VolDown step gives 0.95 on the player and saves the same value to SetVolume.
            Assert.Equal(0.95f, player.volume, 3);
            Assert.Equal(0.95f, PlayerPrefs.GetFloat("SetVolume"), 3);
            Click(Bar + "VolPanel/Mute");
            Assert.Equal(0f, player.volume);
            Click(Bar + "VolPanel/Mute");
            // The second Mute restores the volume from before muting (0.95), not full volume.
            Assert.Equal(0.95f, player.volume, 3);
            Assert.True(RunUntil(() => player.GetCurrentPosition() > 0.3f, 5));
            // The position must pass 0.3 s before the stop, so the next play can show that it
            // starts again below 0.3 s.
            Click(Bar + "PlayPanel/Stop");
            Assert.True(RunUntil(() => Find("VideoSelectControlSystem/CanvasForVideoPath/Panel/VideoList/V0") != null && !Find("VideoControlBarSystem"), 5));
            Assert.False(player.IsPlaying());

            // The next play starts from the start (SeekTime) with the volume kept, and is counted.
            Click("VideoSelectControlSystem/CanvasForVideoPath/Panel/VideoList/V0/PlayButton");
            Assert.True(WaitPlaying());
            Assert.True(player.GetCurrentPosition() < 0.3f);
            Assert.Equal(0.95f, player.volume, 3);
            Assert.True(RunUntil(() => PlayerPrefs.GetInt("PlayCounts") == 2, 2));

            // Cinema off: the theatre goes, the picture stays.
            Click("VideoControlBarSystem/CanvasForWakeandBack/WakeandBack");
            // SceneView switches the scene mode to NONE while playback continues.
            Click(Bar + "PlayPanel/SceneView");
            Assert.Equal(ElrevanSceneSetting.SceneMode.NONE, ElrevanVideoControlBar.sceneMode);
            Assert.True(player.IsPlaying());
        }

        [Fact]
        public void AFileGoneSinceTheListFailsInThePlayerAndNothingPlays()
        {
            var path = OpenVrFolder();
            // The file is deleted after the list has shown it, so the failure happens at play
            // time.
            File.Delete(path);
            Click("VideoSelectControlSystem/CanvasForVideoPath/Panel/VideoList/V0/PlayButton");
            // Its picture cannot be read either: the 2D/3D question asks, and 2D is taken.
            Assert.True(RunUntil(() => Find("VideoSelectControlSystem/Message2D3D") != null, 10));
            Click("VideoSelectControlSystem/Message2D3D/Panel/2D");
            // The play must end in a load error that mentions "no such file", and the player must
            // still not be playing after 10 more frames.
            Assert.True(RunUntil(() => Player() != null && Player().loadError != null, 10));
            Assert.Contains("no such file", Player().loadError);
            Engine.RunFrames(10);
            Assert.False(Player().IsPlaying());
        }

        [Fact]
        public void OnlineVideoPlaysFromTheTwoDScreenAtThePriorityResolution()
        {
            // Encoded in 360 and 480 only, no DASH manifest: the priority (720, 480, ...) takes 480 with its audio.
            var content = SearchOnline2D("Classical Guitar");
            var control = Object.FindObjectOfType<ElrevanVideoControl>();
            var recorder = new Recorder();
            control.RegisterListener(recorder);
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(WaitPlaying());
            // The path joins its parts with this token. Three parts means a video URL, an audio
            // URL and a last part.
            var parts = Player().videoPath.Split(new[] { "_ELREVAN_YOUTUBE_SEND_TOKEN_=" }, System.StringSplitOptions.None);
            Assert.Equal(3, parts.Length);
            Assert.Contains("gTrMus00002", parts[0]);
            Assert.Contains("itag=135", parts[0]);   // 480p video
            Assert.Contains("itag=140", parts[1]);   // its 128 kbit/s audio
            Assert.Contains("gTrMus00002", parts[1]);
            // A successful prepare reports START and then DONE, with nothing in between.
            Assert.Equal(new[] { VideoPrepareStatus.START, VideoPrepareStatus.DONE }, recorder.Heard);
            Assert.Equal("Classical Guitar Lesson for Beginners", PlayerPrefs.GetString("VideoTitle"));
        }

        [Fact]
        public void DashVideoPlaysAgainFromItsKnownPathAndTheTwoDBarSeeksAndSetsTheVolume()
        {
            Environment("MPMP_DURATION_SECONDS", "100");
            var content = SearchOnline2D(null);
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(WaitPlaying());
            var player = Player();
            // The DASH path ends with two tokens and "mpd", which means its audio part is empty.
            Assert.EndsWith("_ELREVAN_YOUTUBE_SEND_TOKEN_=_ELREVAN_YOUTUBE_SEND_TOKEN_=mpd", player.videoPath);
            var first = player.videoPath;

            Assert.True(Program.Steps("tap", 1));   // a touch on the screen wakes the no-gyro bar
            var noGyro = Bar + "CanvasForNoGyroVideoControl/Panel/";
            // Setting the slider to 0.5 and calling SliderBarSeek moves a 100 s video to between
            // 50 s and 52 s.
            Find(noGyro + "SliderBar").GetComponent<Slider>().value = 0.5f;
            Find(noGyro.TrimEnd('/')).GetComponentInParent<ElrevanVideoControlBarEvent>().SliderBarSeek();
            Assert.InRange(player.GetCurrentPosition(), 50f, 52f);
            // Moving the volume slider sets the volume and saves it to SetVolume.
            Find(noGyro + "VolSlider").GetComponent<Slider>().value = 0.3f;
            Assert.Equal(0.3f, player.volume, 3);
            Assert.Equal(0.3f, PlayerPrefs.GetFloat("SetVolume"), 3);
            Click(noGyro + "ButtonPanel/Stop");
            Assert.True(RunUntil(() => content.gameObject.activeInHierarchy && !Find("VideoControlBarSystem"), 5));

            // The stream path is known now: the prepare answers at once, and the play must not time out.
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            Assert.True(WaitPlaying());
            // The second open must give the same path as the first.
            Assert.Equal(first, player.videoPath);
        }

        [Theory]
        [InlineData("Violin and Guitar")]   // the stream list answers "fail"
        [InlineData("Building a Castle")]   // the stream list and manifest answer 500
        public void OnlineVideoTheServiceFailsEndsInTheCannotResolveMessage(string keyword)
        {
            var content = SearchOnline2D(keyword);
            var control = Object.FindObjectOfType<ElrevanVideoControl>();
            var recorder = new Recorder();
            control.RegisterListener(recorder);
            content.Find("0/Button").GetComponent<Button>().onClick.Invoke();
            // Waits for two statuses. The second must be ERROR_FILE_CANNOT_RESOLVE, after which
            // the 2D screen shows "Get Video Error" and no video path is set.
            Assert.True(RunUntil(() => recorder.Heard.Count == 2, 15));
            Assert.Equal(VideoPrepareStatus.ERROR_FILE_CANNOT_RESOLVE, recorder.Heard[1]);
            var prompt = "VideoSelectControlSystem/CanvasFor2DScreen/PromptMessage";
            Assert.True(RunUntil(() => Find(prompt) != null, 3));
            Assert.Equal("Get Video Error", Find(prompt + "/Text").GetComponent<Text>().text);
            Assert.True(Player() == null || string.IsNullOrEmpty(Player().videoPath));
        }

        [Fact]
        public void TheDebugScenesEnginePageSetsTheEngineAndTheDelayOfTheNextLoad()
        {
            File.WriteAllBytes(Path.Combine(Storage, "clip.mp4"), new byte[16]);
            // The videoPath preference names the file that the DebugOverlays scene plays when it
            // loads.
            PlayerPrefs.SetString("videoPath", Path.Combine(Storage, "clip.mp4"));
            Engine.LoadScene(Scenes.DebugOverlays);
            Assert.True(WaitPlaying());
            // Each IjkMediaPlayer value has a button named after it, and clicking it sets
            // MediaPlayer to that value's number.
            foreach (IjkMediaPlayer engine in System.Enum.GetValues(typeof(IjkMediaPlayer)))
            {
                Click("CanvasMediaPlayerSelect/" + engine);
                Assert.Equal((int)engine, org.monoflow.media.MPMP.MediaPlayer);
            }
            // The MpdResolutionList button must read the resolution list exactly once.
            int reads = org.monoflow.media.MPMP.ResolutionListReads;
            Click("CanvasMediaPlayerSelect/MpdResolutionList");
            Assert.Equal(reads + 1, org.monoflow.media.MPMP.ResolutionListReads);
            // Moving the PlayDelay slider to 1 saves PlayDelaySeconds as 1.
            Find("CanvasMediaPlayerSelect/PlayDelay").GetComponent<Slider>().value = 1f;
            Assert.Equal(1f, PlayerPrefs.GetFloat("PlayDelaySeconds"));

            // The next load (L reloads the player) waits that long before it plays.
            Input.PressKey(KeyCode.L);
            Engine.RunFrames(1);
            Input.ReleaseKey(KeyCode.L);
            Assert.True(RunUntil(() => !Player().IsLoading(), 5));
            float loaded = Time.time;
            Assert.Equal(1f, org.monoflow.media.MPMP.StartDelaySeconds);
            // Once loading ends with a 1 s start delay, the player is not yet playing. It must
            // start more than 0.8 s after the load.
            Assert.False(Player().IsPlaying());
            Assert.True(WaitPlaying());
            Assert.True(Time.time - loaded > 0.8f);
        }

        /// <summary>
        /// Sets a process environment variable and registers a cleanup that clears it, so a value
        /// set in one test does not leak into the next.
        /// </summary>
        void Environment(string name, string value)
        {
            System.Environment.SetEnvironmentVariable(name, value);
            cleanups.Add(() => System.Environment.SetEnvironmentVariable(name, null));
        }
        readonly List<System.Action> cleanups = new List<System.Action>();
        /// <summary>
        /// The cleanups run in registration order before the base class's disposal.
        /// </summary>
        public override void Dispose() { foreach (var c in cleanups) c(); base.Dispose(); }
    }
}
