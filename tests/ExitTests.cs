// J22, J23: leaving the app and the rate-us dialog. The app kills its own process on quit, so these run the
// host in a child process and read what it printed and saved.
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ExitTests : EngineTest
    {
        [Fact]
        public void EscapeOnTheStartImageQuitsWithTheFlagsReset()
        {
            // Each key gets a value away from its reset value so the asserts below can tell what
            // the quit rewrites: the toggle, message and timer flags and the head rotation go to
            // zero, currentPage goes to 1, and MediaSource stays at 2.
            PlayerPrefs.SetInt("2d3dToggleSetting", 1);
            PlayerPrefs.SetInt("currentPage", 3);
            PlayerPrefs.SetInt("MsgBarShowed_Locked", 1);
            PlayerPrefs.SetInt("SetFreeTimerFlag", 1);
            PlayerPrefs.SetFloat("HeadRotationY", 90f);
            PlayerPrefs.SetInt("MediaSource", 2);
            // Escape is the only input step, so the quit must come from the start scene itself; if
            // the child never ends, HostProcess.Run fails the test after its timeout.
            var output = HostProcess.Run(Scenes.Start, "Escape");
            Assert.Contains("Reset flag", output);
            Assert.Equal(0, PlayerPrefs.GetInt("2d3dToggleSetting"));
            Assert.Equal(1, PlayerPrefs.GetInt("currentPage"));
            Assert.Equal(0, PlayerPrefs.GetInt("MsgBarShowed_Locked"));
            Assert.Equal(0, PlayerPrefs.GetInt("SetFreeTimerFlag"));
            // The -1 default means a deleted key would fail here; the quit has to write 0, not
            // just remove the rotation.
            Assert.Equal(0f, PlayerPrefs.GetFloat("HeadRotationY", -1f));
            Assert.Equal(2, PlayerPrefs.GetInt("MediaSource"));
        }

        [Fact]
        public void ExitFromTheCinemaBeforeTenPlaysQuitsWithTheFlagsReset()
        {
            // A play count of 9 is one below the 10 the rating case uses, so the cinema's exit
            // button is expected to quit straight away instead of opening the rating scene.
            PlayerPrefs.SetInt("PlayCounts", 9);
            PlayerPrefs.SetInt("ShowRating", 0);
            PlayerPrefs.SetInt("2d3dToggleSetting", 1);
            // Past the note page, the first recenter and the user guide, into the regular theatre's menu.
            var output = HostProcess.Run(Scenes.Start, "click:notePage/Skip;click:SceneSettings/ComponentForScene/PanelRecenter/BtReCenter;"
                + "click:VideoSelectControlSystem/CanvasUserGuide/ControlPanel/ReturnButton;"
                + "click:VideoSelectControlSystem/CanvasTheaterSelect/Panel/BtTheaterREGULAR;click:VideoSelectControlSystem/CanvasSourceSelect/Panel/Exit");
            // AppEXIT!! shows the cinema exit path ran, and Reset flag shows it went through the
            // same reset as the start-scene escape.
            Assert.Contains("AppEXIT!!", output);
            Assert.Contains("Reset flag", output);
            Assert.Equal(0, PlayerPrefs.GetInt("2d3dToggleSetting"));
        }

        [Fact]
        public void BackInTheCinemaAfterTenPlaysOpensTheRatingScene()
        {
            PlayerPrefs.SetInt("PlayCounts", 10);
            PlayerPrefs.SetInt("ShowRating", 0);
            // This case stays in the test process because it expects no quit, which
            // Engine.Quitting confirms below.
            Engine.LoadScene(Scenes.Cinema);
            Engine.RunFrames(3);
            Input.PressKey(KeyCode.Escape);
            Assert.True(RunUntil(() => Engine.ActiveScene == Scenes.Rating, 5));
            Assert.False(Engine.Quitting);
            Assert.NotNull(Object.FindObjectOfType<ElrevanRatingControl>());
        }

        /// <summary>
        /// before is ShowRating ahead of the click and after is the value expected once the child
        /// has saved it; only Sure is expected to open the store.
        /// </summary>
        [Theory]
        [InlineData("Sure", 0, 1, true)]
        [InlineData("RemindLater", 1, 0, false)]
        [InlineData("NoThanks", 0, 1, false)]
        [InlineData("Quit", 0, 0, false)]
        public void EachRateUsButtonSavesShowRatingAndQuits(string button, int before, int after, bool opensStore)
        {
            PlayerPrefs.SetInt("ShowRating", before);
            var output = HostProcess.Run(Scenes.Rating, "click:Canvas/RatingDialog/" + button);
            // The -1 default makes a key that was never written fail, even in the Quit row where
            // the expected value is the same 0 it started with.
            Assert.Equal(after, PlayerPrefs.GetInt("ShowRating", -1));
            // The store opening is seen only as the host's printed OpenURL line, so the bool is
            // compared with whether the child's output contains it.
            Assert.Equal(opensStore, output.Contains("Application.OpenURL: market://details?id="));
        }

        [Fact]
        public void TheRatingDialogTurnsForTheTwoDScreen()
        {
            // First load uses the default gyroscope support, giving the VR layout: the rating
            // text, an unrotated dialog and a logo sprite kept for comparison.
            Engine.LoadScene(Scenes.Rating);
            Engine.RunFrames(1);
            var rating = Object.FindObjectOfType<ElrevanRatingControl>();
            var logo = rating.transform.Find("Image").GetComponent<Image>();
            Assert.StartsWith("Would you mind Rating", rating.Ratingus.text);
            Assert.NotNull(logo.sprite);
            Assert.Equal(0f, rating.ratingDialog.transform.localEulerAngles.z);
            var vrLogo = logo.sprite;

            // With no gyroscope, reloading the scene gives the 2D layout: a different logo sprite,
            // a dialog turned 90 degrees about z and sized 140 by 100.
            SystemInfo.supportsGyroscope = false;
            Application.LoadLevel(Scenes.Rating);
            Engine.RunFrames(1);
            rating = Object.FindObjectOfType<ElrevanRatingControl>();
            logo = rating.transform.Find("Image").GetComponent<Image>();
            Assert.NotNull(logo.sprite);
            Assert.NotEqual(vrLogo.name, logo.sprite.name);
            // Precision 3 absorbs float round-off in the Euler angle read back from the rotation.
            Assert.Equal(90f, rating.ratingDialog.transform.localEulerAngles.z, 3);
            Assert.Equal(new Vector2(140f, 100f), rating.ratingDialog.GetComponent<RectTransform>().sizeDelta);
        }
    }
}
