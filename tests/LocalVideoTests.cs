// J5 (local sources), J6: the local media sources and browsing local video folders in the VR menu, on a
// temporary phone storage folder.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The cinema scene over a storage folder.
    public abstract class LocalMediaTest : MenuTest
    {
        /// <summary>
        /// Creates the folder if missing and writes count 16-byte files named prefix + index +
        /// extension, e.g. prefix "m" and count 8 give m0.mp4 to m7.mp4; returns the folder's full
        /// path.
        /// </summary>
        protected string Files(string folder, string extension, int count, string prefix = "f")
        {
            var dir = Directory.CreateDirectory(Path.Combine(Storage, folder)).FullName;
            for (int i = 0; i < count; i++) File.WriteAllBytes(Path.Combine(dir, prefix + i + extension), new byte[16]);
            return dir;
        }
        // A PNG header of the given size: what the stand-ins read of a photo.
        protected string Photo(string folder, string name, int width, int height)
        {
            // The folder is created first, so a new folder name works as well as an existing one.
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(Storage, folder)).FullName, name);
            var b = new byte[33];
            new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(b, 0);
            // Width and height are written big-endian in two bytes each, so sizes up to 65535 fit;
            // for example 640 becomes the bytes 2 and 128.
            b[18] = (byte)(width >> 8); b[19] = (byte)width; b[22] = (byte)(height >> 8); b[23] = (byte)height; b[24] = 8; b[25] = 2;
            File.WriteAllBytes(path, b);
            return path;
        }
        // After ReCenter the menu lists the saved source.
        protected void LoadCinema(bool listed = true)
        {
            // The base call loads with its default country "US".
            base.LoadCinema();
            // In VR mode the source-select canvas is awaited, in 2D mode the flat-screen canvas.
            var menu = Menu.transform.Find(ElrevanStartControl.VRMode ? "CanvasSourceSelect" : "CanvasFor2DScreen").gameObject;
            // With listed false the wait ends as soon as the menu shows, for storage that has
            // nothing to list; it gives up after 5 s.
            Assert.True(RunUntil(() => menu.activeInHierarchy && (Titles().Length > 0 || !listed), 5));
            // Two more frames let the list settle before a test reads it.
            Engine.RunFrames(2);
        }
        /// <summary>
        /// Items are V0, V1 and so on in display order on the current page, so i is a slot on the
        /// page, not an index into the whole list.
        /// </summary>
        protected void ClickItem(int i) { Click("CanvasForVideoPath/Panel/VideoList/V" + i + "/PlayButton"); }
        protected void ClickSource(string name) { Click("CanvasSourceSelect/Panel/" + name); }

        /// <summary>
        /// The i-th slot's RawImage texture; null until that slot's thumbnail has loaded.
        /// </summary>
        protected Texture Thumbnail(int i) { return Control.videoSelects[i].transform.Find("RawImage").GetComponent<RawImage>().texture; }
    }

    public class LocalVideoTests : LocalMediaTest
    {
        [Fact]
        public void EachLocalSourceListsItsFoldersHighlightsItsButtonAndIsSaved()
        {
            // The .txt file below is not counted, so the folder shows as Movies(3).
            Files("Movies", ".mp4", 3);
            Files("Movies", ".txt", 1, "notes");
            Photo("Pictures", "p0.png", 64, 48);
            // A name ending in .jpg.png still counts as a photo, making Pictures(2).
            Photo("Pictures", "p1.jpg.png", 64, 48);
            LoadCinema();
            Assert.Equal(new[] { "Movies(3)" }, Titles());

            ClickSource("SourceLocalPhoto");
            Assert.True(RunUntil(() => Titles().SequenceEqual(new[] { "Pictures(2)" }), 2));
            // Choosing a source saves it under MediaSource: 3 for local photos, 0 for local video.
            Assert.Equal(3, PlayerPrefs.GetInt("MediaSource"));
            // The chosen source's button gets the _2 sprite and the other one the _1 sprite.
            Func<string, string> icon = name => Menu.transform.Find("CanvasSourceSelect/Panel/" + name).GetComponent<Image>().sprite.name;
            Assert.Equal("button_my_photo_2", icon("SourceLocalPhoto"));
            Assert.Equal("button_my_video_1", icon("SourceLocalVideo"));

            ClickSource("SourceLocalVideo");
            Assert.True(RunUntil(() => Titles().SequenceEqual(new[] { "Movies(3)" }), 2));
            Assert.Equal(0, PlayerPrefs.GetInt("MediaSource"));
            Assert.Equal("button_my_video_2", icon("SourceLocalVideo"));
            Assert.Equal("button_my_photo_1", icon("SourceLocalPhoto"));
        }

        [Fact]
        public void FoldersOpenIntoPagesOfSixAndBackWithThumbnailsFromTheFiles()
        {
            Files("Movies", ".mp4", 8, "m");
            Files("a", ".mkv", 2, "v");
            LoadCinema();
            // Each folder shows its file count in parentheses; "a" is listed before "Movies".
            Assert.Equal(new[] { "a(2)", "Movies(8)" }, Titles());
            // Each folder's picture is its first file's thumbnail (the stand-in's 160x90 frame).
            Assert.True(RunUntil(() => Thumbnail(0) != null && Thumbnail(0).width == 160 && Thumbnail(1).width == 160, 5));

            ClickItem(1);
            // A page holds six items, so 8 files give pages 1/2 and 2/2.
            Assert.Equal(Enumerable.Range(0, 6).Select(i => "m" + i + ".mp4"), Titles());
            Assert.True(RunUntil(() => Grid.Find("FolderTitle").GetComponent<Text>().text == "Movies(8)", 1));
            Assert.True(Grid.Find("BackFolder").gameObject.activeSelf);
            Assert.Equal("1/2", Page());
            Assert.True(RunUntil(() => Enumerable.Range(0, 6).All(i => Thumbnail(i) != null && Thumbnail(i).height == 90), 5));

            Click("CanvasForVideoPath/Panel/PageGroup/RIGHT");
            Assert.Equal(new[] { "m6.mp4", "m7.mp4" }, Titles());
            Assert.Equal("2/2", Page());
            // On the last page the next arrow is hidden, and on the first page the previous arrow.
            Assert.False(Control.nextPage.activeSelf);
            Click("CanvasForVideoPath/Panel/PageGroup/LEFT");
            Assert.Equal("m0.mp4", Titles()[0]);
            Assert.False(Control.prevPage.activeSelf);

            // Back returns to the folder list and hides its own button.
            Click("CanvasForVideoPath/Panel/BackFolder");
            Assert.Equal(new[] { "a(2)", "Movies(8)" }, Titles());
            Assert.True(RunUntil(() => !Grid.Find("BackFolder").gameObject.activeSelf, 1));

            ClickItem(0); // a one-letter folder keeps its own name over its files too
            Assert.True(RunUntil(() => Grid.Find("FolderTitle").GetComponent<Text>().text == "a(2)", 1));
        }

        [Fact]
        public void AFolderOpenedFromTheSecondPageIsTheOneShownAndBackReturnsToThatPage()
        {
            // Folder d<f> gets f + 1 files prefixed x<f>_, so d0 holds 1 and d7 holds 8; the eight
            // folders fill a first page of six and a second of two.
            for (int f = 0; f < 8; f++) Files("d" + f, ".mp4", f + 1, "x" + f + "_");
            LoadCinema();
            Assert.Equal("1/2", Page());
            Click("CanvasForVideoPath/Panel/PageGroup/RIGHT");
            Assert.Equal(new[] { "d6(7)", "d7(8)" }, Titles());

            // Item 1 on page 2 is d7, the eighth folder, not d1.
            ClickItem(1);
            Assert.True(RunUntil(() => Grid.Find("FolderTitle").GetComponent<Text>().text == "d7(8)", 1));
            Assert.Equal(6, Titles().Length);
            // Only six of d7's eight files fit on the page, all with prefix x7_.
            Assert.All(Titles(), t => Assert.StartsWith("x7_", t));

            Click("CanvasForVideoPath/Panel/BackFolder");
            // Back returns to page 2, where the folder was opened, not to page 1.
            Assert.Equal(new[] { "d6(7)", "d7(8)" }, Titles());
            Assert.Equal("2/2", Page());
        }

        [Fact]
        public void TheSavedSourceIsTheOneListedWhenTheCinemaOpens()
        {
            Files("Movies", ".mp4", 2);
            Photo("Camera", "p0.png", 32, 32);
            // Saved before loading, the photo source (3) decides the first list, though videos
            // exist too.
            PlayerPrefs.SetInt("MediaSource", 3);
            LoadCinema();
            Assert.Equal(new[] { "Camera(1)" }, Titles());
            Assert.Equal(SourceList.SourceType.LOCAL_PHOTO, SourceList.Instance.CurrentData.sourceType);
        }

        [Fact]
        public void AStorageWithoutMediaGivesAnEmptyListWithoutPages()
        {
            // No media at all, so LoadCinema is told not to wait for items.
            Files("Documents", ".txt", 3);
            LoadCinema(false);
            ClickSource("SourceLocalPhoto");
            Engine.RunFrames(3);
            Assert.Empty(Titles());
            // With nothing listed the page group is hidden.
            Assert.False(Control.PageGroup.activeSelf);
        }
    }
}
