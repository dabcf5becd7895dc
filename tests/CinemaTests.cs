// J4, J20, J24, J25: the cinema scene's theatres and seats, recenter, screen lock, messages, fade, user guide
// and the head tracking helpers, in VR and in 2D.
using System.IO;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class CinemaTests : EngineTest
    {
        // The cinema scene in VR or in 2D, with short fades (the fade's inspector values); the app's static
        // theatre and seat start as a fresh run has them.
        protected static ElrevanSceneSetting LoadCinema(bool vr = true)
        {
            ElrevanStartControl.VRMode = vr;
            ElrevanSceneSetting.Scene = ElrevanSceneSetting.CinemaScene.REGULAR;
            ElrevanSceneSetting.Seat = ElrevanSceneSetting.IMAXSeat.CENTER;
            GazeInputModule.ResetGaze();
            Engine.LoadScene(Scenes.Cinema);
            var settings = Find("ElrevanSettings");
            var fade = settings.GetComponent<ElrevanFadeControl>();
            fade.fadeOutDuration = fade.fadeInDuration = 0.05f;
            Engine.RunFrames(2);
            return settings.GetComponent<ElrevanSceneSetting>();
        }
        // An object by its path from an active root, active or not (as the scripts' transform.Find).
        protected static GameObject Obj(string path)
        {
            int slash = path.IndexOf('/');
            if (slash < 0) return Find(path);
            var root = Find(path.Substring(0, slash));
            var t = root == null ? null : root.transform.Find(path.Substring(slash + 1));
            return t == null ? null : t.gameObject;
        }
        protected static void Click(string path) { Obj(path).GetComponent<Button>().onClick.Invoke(); }
        // Runs until the fade out and in of a theatre change is over.
        protected static void Settle()
        {
            var fade = Object.FindObjectOfType<ElrevanFadeControl>();
            Assert.True(RunUntil(() => fade.GetFadeEndFlag() && fade.fadeImage.GetComponent<Image>().color.a <= 0f, 5));
        }
        static string SphereTexture()
        {
            var tex = Obj("SceneSettings/SphereScene/SphereLeft").GetComponent<MeshRenderer>().material.mainTexture;
            return tex == null ? null : tex.name;
        }
        const string Theatres = "VideoSelectControlSystem/CanvasTheaterSelect/Panel/";
        const string Seats = Theatres + "SeatSelect/";

        [Fact]
        public void VrStartWaitsForTheFirstRecenterThenSwitchesTheatreAndSeat()
        {
            PlayerPrefs.SetInt("toggleNoShowAgain", 1);
            Input.gyro.attitude = Quaternion.Euler(0f, 40f, 0f);
            var setting = LoadCinema();
            Assert.True(ElrevanVrSdkCall.Instance.VREnable);
            Assert.True(Obj("SceneSettings/CanvasForHelpInfo").activeSelf);
            Assert.False(Obj("VideoSelectControlSystem/CanvasTheaterSelect").activeSelf);

            Click("SceneSettings/ComponentForScene/PanelRecenter/BtReCenter");
            Settle();
            Assert.Null(Obj("SceneSettings/CanvasForHelpInfo"));
            Assert.True(Obj("VideoSelectControlSystem/CanvasTheaterSelect").activeSelf);
            Assert.True(Obj("VideoSelectControlSystem/CanvasForVideoPath").activeSelf);
            Assert.Equal("regular", SphereTexture());
            Assert.Equal(0f, ElrevanVrSdkCall.Instance.HeadPosQrientation.eulerAngles.y, 2);

            // IMAX: a preview in the FREE version, the FREE panel in front, the list hidden; the seat moves.
            Click(Theatres + "BtTheaterIMAX");
            Settle();
            Assert.Equal(ElrevanSceneSetting.CinemaScene.IMAX, setting.GetCinemaScene());
            Assert.Equal(2, PlayerPrefs.GetInt("CinemaScene"));
            Assert.True(Obj("SceneSettings/CanvasFreeVersion/Panel/Button").activeInHierarchy);
            Assert.False(Obj("VideoSelectControlSystem/CanvasForVideoPath").activeSelf);
            Assert.Equal("imax_seat7", SphereTexture());
            Click(Seats + "SeatToRear");
            Settle();
            Assert.Equal(ElrevanSceneSetting.IMAXSeat.REAR, setting.GetImaxSeat());
            Assert.Equal("imax_seat11", SphereTexture());
            Assert.Equal(3, PlayerPrefs.GetInt("IMAXSeat"));
            Click(Seats + "SeatFront");
            Settle();
            Assert.Equal(ElrevanSceneSetting.IMAXSeat.FRONT, setting.GetImaxSeat());
            Assert.Equal(1, PlayerPrefs.GetInt("IMAXSeat"));
            Assert.Equal(new Vector3(0.0708f, -2.463f, -8.878f), Obj("SceneSettings/Cardboard3D").transform.localPosition);

            Click(Theatres + "BtTheaterHome");
            Settle();
            Assert.Equal("home", SphereTexture());
            Assert.True(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            // The FREE panel's one button goes back to the regular theatre and its list.
            Click("SceneSettings/CanvasFreeVersion/Panel/Button");
            Settle();
            Assert.Equal(ElrevanSceneSetting.CinemaScene.REGULAR, setting.GetCinemaScene());
            Assert.False(Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            Assert.True(Obj("VideoSelectControlSystem/CanvasForVideoPath").activeSelf);
        }

        [Fact]
        public void TwoDStartIsForcedToRegularAndThePickerOffersFiveTheatres()
        {
            SystemInfo.supportsGyroscope = false;
            ElrevanSceneSetting.Scene = ElrevanSceneSetting.CinemaScene.IMAX;
            var setting = LoadCinema(vr: false);
            Settle();
            Assert.Equal(ElrevanSceneSetting.CinemaScene.REGULAR, setting.GetCinemaScene());
            Assert.False(ElrevanVrSdkCall.Instance.VREnable);
            Assert.False(ElrevanVrSdkCall.Instance.Head.trackRotation);
            Assert.True(Obj("VideoSelectControlSystem/CanvasFor2DScreen").activeSelf);
            Assert.False(Obj("VideoSelectControlSystem/CanvasTheaterSelect").activeSelf);
            Assert.True(Obj("EventSystem").GetComponent<TeamUtility.IO.StandaloneInputModule>().enabled);
            Assert.False(Obj("EventSystem").GetComponent<GazeInputModule>().enabled);

            // The no-gyro bar (shown as a video plays) opens the picker from its theatre icon.
            const string bar = "VideoControlBarSystem/CanvasForVideoControlBar/";
            setting.videoCtrlBarSys.SetActive(true);
            Obj(bar.TrimEnd('/')).SetActive(true);
            Obj(bar + "CanvasForNoGyroVideoControl").SetActive(true);
            Engine.RunFrames(1);
            Click(bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/Scene");
            var picker = Obj(bar + "CanvasSceneSelect");
            Assert.True(picker.activeSelf);
            Assert.False(Obj(bar + "CanvasForNoGyroVideoControl").activeSelf);
            Assert.Equal("btn_regular_h-01", picker.transform.Find("Regular").GetComponent<Image>().sprite.name);
            var expected = new[]
            {
                new { option = "IMAXFront", scene = ElrevanSceneSetting.CinemaScene.IMAX, seat = ElrevanSceneSetting.IMAXSeat.FRONT, sphere = "imax_seat4", icon = "icon_imaxfront" },
                new { option = "IMAXMiddle", scene = ElrevanSceneSetting.CinemaScene.IMAX, seat = ElrevanSceneSetting.IMAXSeat.CENTER, sphere = "imax_seat7", icon = "icon_imaxmiddle" },
                new { option = "IMAXRear", scene = ElrevanSceneSetting.CinemaScene.IMAX, seat = ElrevanSceneSetting.IMAXSeat.REAR, sphere = "imax_seat11", icon = "icon_imaxrear" },
                new { option = "LivingRoom", scene = ElrevanSceneSetting.CinemaScene.HOME, seat = ElrevanSceneSetting.IMAXSeat.NONE, sphere = "home", icon = "icon_livingroom" },
                new { option = "Regular", scene = ElrevanSceneSetting.CinemaScene.REGULAR, seat = ElrevanSceneSetting.IMAXSeat.NONE, sphere = "regular", icon = "icon_regular" },
            };
            foreach (var e in expected)
            {
                Click(bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/Scene");
                Click(bar + "CanvasSceneSelect/" + e.option);
                Settle();
                Assert.False(picker.activeSelf);
                Assert.True(Obj(bar + "CanvasForNoGyroVideoControl").activeSelf);
                Assert.Equal(e.scene, setting.GetCinemaScene());
                Assert.Equal(e.seat, setting.GetImaxSeat());
                Assert.Equal(e.sphere, SphereTexture());
                Assert.Equal(e.icon, Obj(bar + "CanvasForNoGyroVideoControl/Panel/ButtonPanel/Scene").GetComponent<Image>().sprite.name);
                // Without a gyro the FREE panel (without its VR button) covers IMAX and HOME.
                Assert.Equal(e.scene != ElrevanSceneSetting.CinemaScene.REGULAR, Obj("SceneSettings/CanvasFreeVersion").activeSelf);
            }
        }

        [Fact]
        public void TheSeatMapFollowsTheSeatInFocus()
        {
            LoadCinema();
            var seats = Obj(Seats.TrimEnd('/')).GetComponent<ElrevanSeatSettingEvent>();
            var map = seats.seatBgObj.GetComponent<RawImage>();
            var names = new[] { "icon_imax_seat_bg", "icon_imax_seat_front", "icon_imax_seat_center", "icon_imax_seat_rear" };
            for (int seat = 1; seat <= 3; seat++)
            {
                seats.GetFocus(seat);
                Assert.Equal(names[seat], map.texture.name);
                seats.LostFocus();
                Assert.Equal(names[0], map.texture.name);
            }
        }
    }
}
