// J27, J28, J29: the licence check, toasts and the debug overlays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LicenceToastDebugTests : EngineTest
    {
        // The app names no callback for the licence check: a test's object and method stand for one.
        public class LicenceListener : MonoBehaviour
        {
            public readonly List<string> Heard = new List<string>();
            void OnLicence(string answer) { Heard.Add(answer); }
        }

        /// <summary>
        /// Read once when the test object is built, before any CaptureConsole call replaces
        /// Console.Out, so Dispose can put back the writer that was in place before the test.
        /// </summary>
        readonly TextWriter consoleOut = Console.Out;
        /// <summary>
        /// Each call installs a fresh StringWriter and returns it; anything printed before the call
        /// is not in it, and a second call leaves the first writer unfed.
        /// </summary>
        StringWriter CaptureConsole() { var w = new StringWriter(); Console.SetOut(w); return w; }
        /// <summary>
        /// Restores the console before the base clean-up runs, so whatever the base prints goes to
        /// the real output again.
        /// </summary>
        public override void Dispose() { Console.SetOut(consoleOut); base.Dispose(); }

        /// <summary>
        /// The key is held for exactly one frame, so code that checks for a key going down sees one
        /// press per call.
        /// </summary>
        static void Press(KeyCode key) { Input.PressKey(key); Engine.RunFrames(1); Input.ReleaseKey(key); }
        /// <summary>
        /// CallerLineNumber fills line with the line of the call site, so Line() placed on the same
        /// source line as another call yields that call's line.
        /// </summary>
        static int Line([CallerLineNumber] int line = 0) { return line; }

        [Fact]
        public void TheLicenceCheckRefusesAndTheCallbackHearsItAgainAfterAStop()
        {
            // The object's name must match the target name given on the next line, since the check
            // is told only a name and a method to call.
            var listener = new GameObject("LicenceListener").AddComponent<LicenceListener>();
            VUCheckLicense.Instance.SetCheckCallback("LicenceListener", "OnLicence");
            VUCheckLicense.Instance.StartCheck();
            // RunUntil steps frames until the condition holds and returns false if it never does,
            // so the answer is awaited over frames rather than expected inside StartCheck.
            Assert.True(RunUntil(() => listener.Heard.Count == 1));
            Assert.Equal("NOT_LICENSED", listener.Heard[0]);
            // After StopCheck a second StartCheck must answer again: Heard reaching 2 shows the
            // callback still works after the first check ended.
            VUCheckLicense.Instance.StopCheck();
            VUCheckLicense.Instance.StartCheck();
            Assert.True(RunUntil(() => listener.Heard.Count == 2));
            Assert.Equal("NOT_LICENSED", listener.Heard[1]);
        }

        [Fact]
        public void ToastsPrintTheirTextWithTheirKindsPlaceSizeAndStyle()
        {
            // Captured before the toasts are sent, because their text is read back from the
            // console.
            var console = CaptureConsole();
            AndroidToast.Instance.SendMessage("Saved");
            AndroidToast.Instance.SendErrorMessage("No network");
            // The info message and the error message differ in place, size and kind, while both
            // print "short" as their length.
            Assert.Contains("Toast [CENTER_BOTTOM, MEDIUM, INFO, short] Saved", console.ToString());
            Assert.Contains("Toast [CENTER, LARGE, ERROR, short] No network", console.ToString());
        }

        [Fact]
        public void DebugOverlaysToggleTheirLabelsAndLReloadsThePlayer()
        {
            // The file only needs to exist at the saved videoPath for the scene's player to start;
            // its contents are never checked.
            File.WriteAllBytes(Path.Combine(Storage, "clip.mp4"), new byte[16]);
            PlayerPrefs.SetString("videoPath", Path.Combine(Storage, "clip.mp4"));
            Engine.LoadScene(Scenes.DebugOverlays);
            var player = Find("VideoManager").GetComponent<monoflow.MPMP>();
            Assert.True(RunUntil(player.IsPlaying));
            // Counts the drawn GUI labels ending in " fps)"; with both overlays on there are 2.
            Func<int> fpsLabels = () => GUI.Labels.Count(l => l.EndsWith(" fps)"));
            Assert.Equal(2, fpsLabels());
            Assert.Contains("000000000000000", GUI.Labels);

            // U turns one fps overlay off and G changes the digit label; each Press costs one
            // frame, and a second U brings the count back to 2.
            Press(KeyCode.U);
            Press(KeyCode.G);
            Assert.Equal(1, fpsLabels());
            Assert.Contains("111111111111111", GUI.Labels);
            Press(KeyCode.U);
            Assert.Equal(2, fpsLabels());

            // Pausing first means IsPlaying turning true after L can only come from the reload.
            player.Pause();
            Press(KeyCode.L);
            Assert.True(RunUntil(player.IsPlaying));

            // A finger kept on the screen reloads the video as it touches, once: the video then plays on.
            Assert.True(RunUntil(() => player.GetCurrentPosition() > 0.3f));
            // A Began touch for one frame; the position dropping below 0.2 right after shows the
            // video restarted.
            Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
            Engine.RunFrames(1);
            Assert.True(player.GetCurrentPosition() < 0.2f);
            // The finger stays down as Stationary: if every frame with a touch reloaded, the
            // position could never pass 0.5 within the 3 s.
            Input.touches = new[] { new Touch { phase = TouchPhase.Stationary } };
            Assert.True(RunUntil(() => player.GetCurrentPosition() > 0.5f, 3));
            // Cleared so no touch carries over into later tests.
            Input.touches = new Touch[0];
        }

        [Fact]
        public void ElrevanDebugTagsErrorsWithTheCallerAndLeavesTracesOutOfThisBuild()
        {
            var console = CaptureConsole();
            ElrevanDebug.Trace("traced");
            // Line() sits on the same source line as the Error call, so both report the same
            // number.
            ElrevanDebug.Error("failed"); int line = Line();
            // Trace prints nothing in this build, while Error prints a line that starts with the
            // tag.
            Assert.DoesNotContain("traced", console.ToString());
            Assert.StartsWith("elrevan_tag: [", console.ToString());
            // Example: the expected text is "LicenceToastDebugTests.cs | #<line> |
            // ElrevanDebugTagsErrorsWithTheCallerAndLeavesTracesOutOfThisBuild] failed", i.e. file
            // name, line and calling method.
            Assert.Contains("LicenceToastDebugTests.cs | #" + line + " | " + nameof(ElrevanDebugTagsErrorsWithTheCallerAndLeavesTracesOutOfThisBuild) + "] failed", console.ToString());
        }

        [Fact]
        public void LoadImgPutsThePictureFromStorageOnTheSphere()
        {
            // The picture is read from DCIM/360img.jpg under the storage folder.
            Directory.CreateDirectory(Path.Combine(Storage, "DCIM"));
            // A JPEG header (start of image, baseline frame 32 high and 64 wide): all the stand-in reads.
            File.WriteAllBytes(Path.Combine(Storage, "DCIM", "360img.jpg"),
                new byte[] { 0xFF, 0xD8, 0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x20, 0x00, 0x40, 0x01, 0x01, 0x11, 0x00, 0xFF, 0xD9 });
            Engine.LoadScene(Scenes.DebugOverlays);
            var material = Find("Sphere").GetComponent<MeshRenderer>().material;
            // The texture arrives some frames after the scene loads; its 64 by 32 size matching
            // the sizes named above shows it was built from this file.
            Assert.True(RunUntil(() => material.mainTexture != null));
            Assert.Equal(64, material.mainTexture.width);
            Assert.Equal(32, material.mainTexture.height);
        }
    }
}
