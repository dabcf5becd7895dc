// J1, J2, J3: the start screen, its store links and the splash scene.
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Host values such as Application.version and SystemInfo.supportsGyroscope are set before
    /// LoadScene so the scene's first frames see them.
    /// </summary>
    public class StartTests : EngineTest
    {
        [Fact]
        public void StartShowsVersionAndNotePageThenEntersTheCinema()
        {
            Application.version = "2.5";
            Engine.LoadScene(Scenes.Start);
            // Two frames let the scene finish starting before the orientation step, media access
            // and stored version are checked.
            Engine.RunFrames(2);
            Assert.True(Program.Steps("orientation:Portrait", 1));
            var control = Object.FindObjectOfType<ElrevanStartControl>();
            // Gyro support is not turned off here, so the full-screen sprite is expected; the next
            // test turns it off and gets the "_s" sprite instead.
            Assert.Equal("FENVONEX full screen-01", control.iconImage.GetComponent<Image>().sprite.name);
            Assert.Equal("Ver  2.5", control.startImage.transform.Find("Version").GetComponent<Text>().text);
            Assert.True(control.notePage.activeSelf);
            Assert.True(MediaFileAndroidAccess.Instance.IsInited);
            Assert.Equal("2.5", PlayerPrefs.GetString("Version"));

            // The note page's Skip only shows the start image: five frames later Start is still
            // active, and only the start image's own Skip shows the icon image and loads Cinema.
            control.notePage.transform.Find("Skip").GetComponent<Button>().onClick.Invoke();
            Assert.True(control.startImage.activeSelf);
            Engine.RunFrames(5);
            Assert.Equal(Scenes.Start, Engine.ActiveScene);
            control.startImage.transform.Find("Skip").GetComponent<Button>().onClick.Invoke();
            Assert.True(control.iconImage.activeSelf);
            Assert.True(RunUntil(() => Engine.ActiveScene == Scenes.Cinema, 5));
            // The start control goes with its scene.
            Engine.RunFrames(1);
            Assert.Null(Object.FindObjectOfType<ElrevanStartControl>());
        }

        [Fact]
        public void WithoutGyroOrVrTheTwoDLogoShowsAndTheNotePageSkipGoesStraightOn()
        {
            // The assertions show the full-screen sprite needs both gyro support and VR on:
            // setGyroDetectEnable(true) restores it while VR is on, and after setVREnable(false)
            // the same call gives "_s" again.
            SystemInfo.supportsGyroscope = false;
            Engine.LoadScene(Scenes.Start);
            Engine.RunFrames(2);
            var control = Object.FindObjectOfType<ElrevanStartControl>();
            var logo = control.iconImage.GetComponent<Image>();
            Assert.Equal("FENVONEX full screen_s", logo.sprite.name);
            SystemInfo.supportsGyroscope = true;
            control.setGyroDetectEnable(true);
            Assert.Equal("FENVONEX full screen-01", logo.sprite.name);
            control.setVREnable(false);
            control.setGyroDetectEnable(true);
            Assert.Equal("FENVONEX full screen_s", logo.sprite.name);

            // With the gyro off again, the note page's Skip goes straight to the icon image and on
            // to Cinema, leaving the start image hidden, unlike the first test.
            SystemInfo.supportsGyroscope = false;
            control.ClickNotePageSkip();
            Assert.True(control.iconImage.activeSelf);
            Assert.False(control.startImage.activeSelf);
            Assert.True(RunUntil(() => Engine.ActiveScene == Scenes.Cinema, 5));
        }

        [Fact]
        public void TheNotePagesVrSwitchTurnedOffOpensTheCinemaIn2D()
        {
            Engine.LoadScene(Scenes.Start);
            Engine.RunFrames(2);
            // The VR toggle starts on; one click turns it off, clearing the static VRMode flag,
            // and the Cinema that follows opens its 2D canvas with VREnable false.
            var vr = GameObject.Find("notePage/VRToggle").GetComponent<Toggle>();
            Assert.True(vr.isOn);
            Assert.True(Program.Steps("click:notePage/VRToggle", 1));
            Assert.False(ElrevanStartControl.VRMode);
            Assert.True(Program.Steps("click:notePage/Skip", 1));
            Assert.True(RunUntil(() => GameObject.Find("VideoSelectControlSystem/CanvasFor2DScreen") != null, 5));
            Assert.False(ElrevanVrSdkCall.Instance.VREnable);
        }

        [Fact]
        public void EachStoreIconOpensItsAddress()
        {
            Engine.LoadScene(Scenes.Start);
            Engine.RunFrames(1);
            var notePage = Object.FindObjectOfType<ElrevanStartControl>().notePage.transform;
            // AppIcon1 to AppIcon4 are clicked in order; the shared store prefix is stripped so
            // only the four app ids are compared, in that order.
            for (int i = 1; i <= 4; i++) notePage.Find("AppIcon" + i).GetComponent<Button>().onClick.Invoke();
            Assert.Equal(new[] { "cinemapro", "cinemafree", "viewer360", "gallery" },
                Application.OpenedURLs.Select(u => u.Replace("market://details?id=com.example.vr.", "")));
        }

        [Fact]
        public void SplashShowsLoadingThenOkAndItsClickEntersVideoSelect()
        {
            Engine.LoadScene(Scenes.Splash);
            Engine.RunFrames(2);
            var text = GameObject.Find("Button").transform.GetChild(0).GetComponent<Text>();
            // While loading, the label reads "Loading...(", a percentage, then " % )"; a click
            // then does nothing, as the scene is still Splash two frames later, and only a click
            // after "OK" opens VideoSelect.
            Assert.StartsWith("Loading...(", text.text);
            Assert.EndsWith(" % )", text.text);
            var button = GameObject.Find("Button").GetComponent<Button>();
            button.onClick.Invoke();
            Engine.RunFrames(2);
            Assert.Equal(Scenes.Splash, Engine.ActiveScene);
            Assert.True(RunUntil(() => text.text == "OK", 5));
            button.onClick.Invoke();
            Assert.True(RunUntil(() => Engine.ActiveScene == Scenes.VideoSelect, 2));
        }
    }
}
