// J4, J13, J19, J25: the gaze and the pointer events, through the host's HOST_INPUT steps: the IMAX seat map
// following the gaze, a VR seek by gaze and click, a 2D seek by the slider, and the gaze ring's dwell.
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class GazePointerTests : CinemaTest
    {
        const string Recenter = "SceneSettings/ComponentForScene/PanelRecenter/BtReCenter";

        static void Steps(string input) { Assert.True(Program.Steps(input, 10)); }
        // VR past the first recenter (the guide not shown), in the IMAX theatre a run starts in.
        static void Recentered()
        {
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            LoadCinema();
            Steps("click:" + Recenter);
            Settle();
        }

        [Fact]
        public void TheSeatMapFollowsTheGazeOverTheImaxSeats()
        {
            Recentered();
            var map = Obj(Seats + "SeatMap").GetComponent<RawImage>();
            foreach (var seat in new[] { "Front", "Center", "Rear" })
            {
                Steps("gaze:" + Seats + "Seat" + seat);
                Assert.True(RunUntil(() => map.texture.name == "icon_imax_seat_" + seat.ToLower(), 2));
            }
            Steps("gaze:");
            Assert.True(RunUntil(() => map.texture.name == "icon_imax_seat_bg", 2));
        }

        [Fact]
        public void AVrSeekIsAGazeAtTheSlidersPointAndAClick()
        {
            Directory.CreateDirectory(Path.Combine(Storage, "Movies"));
            File.WriteAllBytes(Path.Combine(Storage, "Movies", "clip.mp4"), new byte[16]);
            Recentered();
            Regular();
            const string v0 = "VideoSelectControlSystem/CanvasForVideoPath/Panel/VideoList/V0/";
            Assert.True(RunUntil(() => Obj(v0 + "Description/Image/Text").GetComponent<Text>().text == "Movies(1)", 10));
            Steps("click:" + v0 + "PlayButton;click:" + v0 + "PlayButton");
            Assert.True(PlaybackTests.WaitPlaying());
            const string slider = PlaybackTests.Bar + "PlayPanel/SliderBar";
            Steps("click:VideoControlBarSystem/CanvasForWakeandBack/WakeandBack;gaze:" + slider + "@0.25;click:" + slider);
            Assert.InRange(PlaybackTests.Player().GetCurrentPosition(), 15f, 16f);
        }

        [Fact]
        public void ATwoDSeekIsTheSliderLetGoAtItsValue()
        {
            // 2D on a gyro phone, as the user takes it: the note page's VR switch turned off.
            const string screen = "VideoSelectControlSystem/CanvasFor2DScreen/";
            Engine.LoadScene(Scenes.Start);
            Steps("click:notePage/VRToggle;click:notePage/Skip;click:" + screen + "SourcePanel/YouTubeButton;click:" + screen + "VideoListScrollView/Viewport/Content/0/Button");
            Assert.True(PlaybackTests.WaitPlaying());
            Steps("click:VideoControlBarSystem/CanvasForWakeandBack/WakeandBack;slide:" + PlaybackTests.Bar + "CanvasForNoGyroVideoControl/Panel/SliderBar=0.4");
            Assert.InRange(PlaybackTests.Player().GetCurrentPosition(), 24f, 25f);
        }

        [Fact]
        public void TheGazeRingFillsWhileTheGazeStaysAndEmptiesWhenItLeaves()
        {
            LoadCinema();
            var ring = Obj("SceneSettings/Cardboard3D/Head/CardboardReticle/CanvasReticle/GazeCircle").GetComponent<Image>();
            Steps("gaze:" + Recenter);
            float last = 0f;
            bool rising = true, partly = false;
            Assert.True(RunUntil(() =>
            {
                rising &= ring.fillAmount >= last;
                partly |= ring.fillAmount > 0f && ring.fillAmount < 1f;
                last = ring.fillAmount;
                return last == 1f;
            }, 5));
            Assert.True(rising && partly);
            Steps("gaze:");
            Assert.True(RunUntil(() => ring.fillAmount == 0f, 1));
        }
    }
}
