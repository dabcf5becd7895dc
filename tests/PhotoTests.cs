// J21: the photo viewer, in VR and in 2D, on photos of a temporary phone storage folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Bitmap = com.example.test_bitmap.texture;

namespace Tests
{
    public class PhotoTests : LocalMediaTest
    {
        /// <summary>
        /// Paths p0 to p3 in the order the list shows them, so an index here is also the list
        /// index.
        /// </summary>
        readonly List<string> photos;
        public PhotoTests()
        {
            // Built in the constructor, so every test gets its files before it loads the cinema; a
            // test can append more before OpenPhoto.
            photos = new List<string> { Photo("Pictures", "p0.png", 640, 480), Photo("Pictures", "p1.png", 400, 300),
                Photo("Pictures", "p2.png", 1920, 1080), Photo("Pictures", "p3.png", 300, 600) };
        }

        /// <summary>
        /// The photo viewer sits on the same menu object as the video list control.
        /// </summary>
        ElrevanPhotoControl Viewer { get { return Menu.GetComponent<ElrevanPhotoControl>(); } }
        Transform Canvas { get { return Menu.transform.Find("CanvasForPhoto"); } }
        /// <summary>
        /// Photo0 to Photo4 form the five-slot strip: slot 2 is the shown photo, slots 0 and 1 the
        /// ones before it, 3 and 4 the ones after.
        /// </summary>
        RawImage Slot(int i) { return Canvas.Find("PhotoThumbnail/Mask/Grid/Photo" + i).GetComponent<RawImage>(); }
        void ClickPhoto(string path) { Canvas.Find(path).GetComponent<Button>().onClick.Invoke(); }
        // The photo file behind a shown texture: the decoder's texture (RGB24, over its id), not a PNG thumbnail.
        static string FileOf(Texture texture)
        {
            var t = texture as Texture2D;
            // Only RGB24 Texture2D count as decoded photos; the native pointer is the id the file
            // is looked up by, and TextureFile gives null once that texture is freed.
            return t != null && t.format == TextureFormat.RGB24 ? Bitmap.TextureFile((int)t.GetNativeTexturePtr()) : null;
        }
        /// <summary>
        /// null while the centre image holds nothing decoded.
        /// </summary>
        string Shown() { return FileOf(Viewer.PhotoCenterObj.GetComponent<RawImage>().texture); }

        // The photo source, its folder, then the photo: the viewer shows it decoded.
        void OpenPhoto(int index, bool shows = true)
        {
            // listed false because the video source may list nothing before the photo source is
            // chosen.
            LoadCinema(false);
            ClickSource("SourceLocalPhoto");
            // One folder holding every photo.
            Assert.True(RunUntil(() => Titles().SequenceEqual(new[] { "Pictures(" + photos.Count + ")" }), 2));
            ClickItem(0);
            // Only the first six file names fit on the first page.
            Assert.Equal(photos.Take(6).Select(Path.GetFileName), Titles());
            ClickItem(index);
            // shows false for a test where the photo is not expected to appear at once.
            if (shows) Assert.True(RunUntil(() => Shown() == photos[index], 5));
        }

        [Fact]
        public void APhotoOpensFullSizeWithTheFiveThumbnailStripAndBackFreesIt()
        {
            OpenPhoto(1);
            Assert.True(Canvas.gameObject.activeSelf);
            Assert.False(Control.canvasDrew.activeSelf);
            var texture = Viewer.PhotoCenterObj.GetComponent<RawImage>().texture;
            // Full size: 400 by 300, the size written for p1.
            Assert.Equal(new[] { 400, 300 }, new[] { texture.width, texture.height });
            Assert.True(Viewer.PhotoCenterObj.transform.localScale.y < 0); // the decoder's picture is upside down
            Assert.False(Slot(0).enabled);
            // Disabled slots give 0; with p1 shown, slot 1 holds p0 and slots 3 and 4 hold p2 and
            // p3, and slot 0 is off since nothing comes before p0.
            Assert.Equal(new[] { 640, 1920, 300 }, new[] { 1, 3, 4 }.Select(i => Slot(i).enabled ? Slot(i).texture.width : 0));

            // Kept so that after Back the test can show TextureFile has become null for this id.
            int id = (int)((Texture2D)texture).GetNativeTexturePtr();
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Back");
            Assert.False(Canvas.gameObject.activeSelf);
            Assert.True(Control.canvasDrew.activeSelf);
            Assert.Null(Bitmap.TextureFile(id));
        }

        [Fact]
        public void LeftAndRightStepThroughTheFolderAndStopAtItsEnds()
        {
            OpenPhoto(1);
            var left = Canvas.Find("PhotoThumbnail/PhotoControl/Panel/Left").GetComponent<Image>();
            var right = Canvas.Find("PhotoThumbnail/PhotoControl/Panel/Right").GetComponent<Image>();
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Left");
            Assert.True(RunUntil(() => Shown() == photos[0], 5));
            // At the first photo the left arrow gets the _g sprite and stops taking raycasts.
            Assert.Equal("icon_arrow_c_l_g", left.sprite.name);
            Assert.False(left.raycastTarget);
            // A second Left changes nothing: 30 frames later p0 is still shown.
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Left");
            Engine.RunFrames(30);
            Assert.Equal(photos[0], Shown());

            // Right three times to p3; each step waits for the centre slot to fill as well.
            for (int i = 1; i <= 3; i++)
            {
                ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Right");
                Assert.True(RunUntil(() => Shown() == photos[i] && Slot(2).enabled, 5));
            }
            Assert.Equal("icon_arrow_c_r_g", right.sprite.name);
            Assert.Equal("icon_arrow_c_l", left.sprite.name);
            // At the last photo both slots after it are off, and slot 1 holds p2, 1920 wide.
            Assert.False(Slot(3).enabled || Slot(4).enabled);
            Assert.Equal(1920, Slot(1).texture.width);
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Right");
            Engine.RunFrames(30);
            Assert.Equal(photos[3], Shown());
        }

        // A photo the phone cannot read (no thumbnail, no decode) last in the folder, on the list's second page,
        // beside the one opened at the first page's end (the strip's last slot empty).
        [Fact]
        public void APhotoBesideAnUnreadableOneShowsOnceTheThumbnailsTimeOutAndTheUnreadableOneStopsNoLaterLoad()
        {
            // The folder becomes p0 to p5 plus q.jpg: seven files, so q.jpg falls on the list's
            // second page and p5 is the first page's last item.
            photos.Add(Photo("Pictures", "p4.png", 640, 480));
            photos.Add(Photo("Pictures", "p5.png", 640, 480));
            var unreadable = Path.Combine(Path.GetDirectoryName(photos[0]), "q.jpg");
            // Sixteen zero bytes give neither a thumbnail nor a decoded picture.
            File.WriteAllBytes(unreadable, new byte[16]);
            photos.Add(unreadable);
            // p5 opens with q.jpg in slot 3 and nothing in slot 4.
            OpenPhoto(5, false);
            Assert.True(RunUntil(() => Slot(0).enabled && Slot(1).enabled && Slot(2).enabled, 5));
            // Skipping the thumbnail load time makes the thumbnail that never loads time out; only
            // then is p5 shown.
            Engine.Skip(ElrevanDefines.ElrevanVideoControl.ThumbnailLoadDuration);
            Assert.True(RunUntil(() => Shown() == photos[5], 5));
            // After the timeout the unreadable file's slot shows the default thumbnail.
            Assert.Same(ElrevanDefines.getDefaultThumbnail(), Slot(3).texture);
            Assert.True(Slot(3).enabled);
            Assert.False(Slot(4).enabled);

            // Kept to show that returning to p5 decodes it into a new texture.
            var first = Viewer.PhotoCenterObj.GetComponent<RawImage>().texture;
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Right");
            // Right moves q.jpg to the centre with the default thumbnail; Left after it must still
            // load p5.
            Assert.True(RunUntil(() => Slot(2).enabled && Slot(2).texture == ElrevanDefines.getDefaultThumbnail(), 5));
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Left");
            Assert.True(RunUntil(() => Shown() == photos[5] && Viewer.PhotoCenterObj.GetComponent<RawImage>().texture != first, 5));
        }

        int ShownId() { return (int)Viewer.PhotoCenterObj.GetComponent<RawImage>().texture.GetNativeTexturePtr(); }

        // Right again, or Back and another photo, while the next photo is decoded but not yet shown: that photo's
        // texture is freed as well as the one before, and only the shown photo keeps its texture.
        [Fact]
        public void PagingOnOrLeavingWhileAPhotoDecodesKeepsOnlyTheShownPhotosTexture()
        {
            OpenPhoto(1);
            // The next decode is looked up as first + 1: ids rise by one per decode.
            int first = ShownId();
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Right");
            Assert.True(RunUntil(() => Bitmap.TextureFile(first + 1) != null, 5));
            // p2 is decoded but not yet shown when the second Right is clicked.
            Assert.NotEqual(photos[2], Shown());
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Right");
            Assert.True(RunUntil(() => Shown() == photos[3], 5));
            int last = ShownId();
            // Every id from first up to, not including, last is freed: p1's and p2's.
            Assert.All(Enumerable.Range(first, last - first), id => Assert.Null(Bitmap.TextureFile(id)));

            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Left");
            // Left decodes p2 under id last + 1; Back then leaves before it is shown.
            Assert.True(RunUntil(() => Bitmap.TextureFile(last + 1) != null, 5));
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Back");
            ClickItem(0);
            Assert.True(RunUntil(() => Shown() == photos[0], 5));
            // After reopening at p0 every earlier id is freed, and only the shown photo keeps a
            // texture.
            Assert.All(Enumerable.Range(first, ShownId() - first), id => Assert.Null(Bitmap.TextureFile(id)));
        }

        [Fact]
        public void RotateTurnsThePhotoAQuarterEachClick()
        {
            OpenPhoto(2);
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Rotation");
            // Each click turns by a quarter backwards, so z goes 0, 270, 180, checked to one
            // decimal place.
            Assert.Equal(270f, Viewer.PhotoCenterObj.transform.localEulerAngles.z, 1);
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/Rotation");
            Assert.Equal(180f, Viewer.PhotoCenterObj.transform.localEulerAngles.z, 1);
        }

        [Fact]
        public void TheSlideshowStepsOnItsOwnWrapsAroundAndStops()
        {
            OpenPhoto(2);
            // Set after opening, so the slideshow steps every 0.3 s.
            Viewer.slideShowTimer = 0.3f; // the inspector's 3 s, shortened
            var slide = Canvas.Find("PhotoSlideShow/Panel/Image").GetComponent<RawImage>();
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/SlideMode");
            Assert.True(Canvas.Find("PhotoSlideShow").gameObject.activeSelf);
            Assert.False(Canvas.Find("PhotoThumbnail").gameObject.activeSelf);
            // Starting at p2 it steps to p3, then wraps around to p0.
            Assert.True(RunUntil(() => FileOf(slide.texture) == photos[3], 5));
            Assert.True(RunUntil(() => FileOf(slide.texture) == photos[0], 5));

            ClickPhoto("PhotoSlideShow/PhotoControl/Panel/PlayPause");
            var paused = FileOf(slide.texture);
            // 0.8 s covers more than two steps, so an unchanged texture shows the pause held.
            Engine.RunFor(0.8f);
            Assert.Equal(paused, FileOf(slide.texture));
            ClickPhoto("PhotoSlideShow/PhotoControl/Panel/PlayPause");
            Assert.True(RunUntil(() => FileOf(slide.texture) != paused, 5));

            ClickPhoto("PhotoSlideShow/PhotoControl/Panel/Back");
            Assert.False(Canvas.Find("PhotoSlideShow").gameObject.activeSelf);
            Assert.True(Canvas.Find("PhotoThumbnail").gameObject.activeSelf);
            // The result is not asserted; it only waits for a texture before the stop is measured.
            RunUntil(() => FileOf(slide.texture) != null);
            var stopped = FileOf(slide.texture);
            Engine.RunFor(0.8f);
            // After Back the slideshow no longer steps.
            Assert.Equal(stopped, FileOf(slide.texture));
        }

        [Fact]
        public void The360ViewPutsThePhotoOnTheSphereAndBackRestoresTheCinema()
        {
            OpenPhoto(2);
            var setting = Object.FindObjectOfType<ElrevanSceneSetting>();
            var sphereScene = Find("SceneSettings/SphereScene");
            ClickPhoto("PhotoThumbnail/PhotoControl/Panel/ViewMode");
            // The 360 view turns sphere 0 on and the sphere scene off.
            Assert.True(RunUntil(() => setting.screenSphere[0].activeSelf && !sphereScene.activeSelf, 2));
            // The sphere material's main texture is p2's decoded picture.
            Assert.Equal(photos[2], FileOf(setting.screenSphere[0].GetComponent<MeshRenderer>().material.GetTexture("_MainTex")));
            Assert.True(Canvas.Find("SphereControlBar").gameObject.activeSelf);
            Assert.False(Canvas.Find("PhotoThumbnail").gameObject.activeSelf);

            ClickPhoto("SphereControlBar/Panel/Back");
            Assert.True(RunUntil(() => sphereScene.activeSelf && !setting.screenSphere[0].activeSelf, 2));
            Assert.True(Canvas.Find("PhotoThumbnail").gameObject.activeSelf);
            Assert.False(Canvas.Find("SphereControlBar").gameObject.activeSelf);
        }

        [Fact]
        public void InTwoDAPhotoOpensFromTheGridItsMenuTurnsTheCinemaOffAndOnAndBackReturnsToIt()
        {
            // Set before loading, so the cinema opens its 2D canvas.
            ElrevanStartControl.VRMode = false;
            LoadCinema(false);
            var screen = Menu.transform.Find("CanvasFor2DScreen");
            var content = screen.Find("VideoListScrollView/Viewport/Content");
            screen.Find("SourcePanel/LocalPhotoButton").GetComponent<Button>().onClick.Invoke();
            // Items are named by index under Content, each with a Button child; null until
            // created.
            System.Func<int, Button> item = k => { var t = content.Find(k + "/Button"); return t == null ? null : t.GetComponent<Button>(); };
            Assert.True(RunUntil(() => item(0) != null && content.Find("0").gameObject.activeSelf, 3));
            // Item 0 is the Pictures folder; opening it fills the items with photos, item 3 being
            // the fourth.
            item(0).onClick.Invoke();
            Assert.True(RunUntil(() => item(3) != null && content.Find("3").gameObject.activeSelf, 3));
            item(1).onClick.Invoke();

            Assert.True(Canvas.gameObject.activeSelf);
            // Opening a photo from the 2D grid turns VR on.
            Assert.True(ElrevanVrSdkCall.Instance.VREnable);
            Assert.True(RunUntil(() => Shown() == photos[1], 5));

            // A held press opens the 2D menu, which turns VR off again.
            Input.PressMouse(0); // a tap opens the menu
            Assert.True(RunUntil(() => Canvas.Find("PhotoControl2D").gameObject.activeSelf, 1));
            Input.ReleaseMouse(0);
            Assert.False(ElrevanVrSdkCall.Instance.VREnable);
            var cinema = Canvas.Find("PhotoControl2D/CinemaMode").GetComponent<Image>();
            Assert.Equal("icon_m_cinema", cinema.sprite.name);
            ClickPhoto("PhotoControl2D/CinemaMode"); // the cinema off and on again
            // CinemaMode switches between NONE and CINEMA, and the sprite follows.
            Assert.Equal(ElrevanSceneSetting.SceneMode.NONE, ElrevanVideoControlBar.sceneMode);
            Assert.Equal("icon_m_none", cinema.sprite.name);
            ClickPhoto("PhotoControl2D/CinemaMode");
            Assert.Equal(ElrevanSceneSetting.SceneMode.CINEMA, ElrevanVideoControlBar.sceneMode);
            Assert.Equal("icon_m_cinema", cinema.sprite.name);
            ClickPhoto("PhotoControl2D/Back");
            Assert.False(Canvas.gameObject.activeSelf);
            // Back closes the viewer with VR still off and shows the 2D screen again.
            Assert.False(ElrevanVrSdkCall.Instance.VREnable);
            Assert.True(screen.gameObject.activeSelf);
        }
    }
}
