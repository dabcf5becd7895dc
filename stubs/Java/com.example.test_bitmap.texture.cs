// Stand-in for the bitmap helper Java plug-in (com.example.test_bitmap.texture; the same class ships as
// com.torvitor.test_bitmap.texture): the phone storage's video and image paths (android.os.Storage),
// thumbnail bytes for Texture2D.LoadImage, the 2D/3D picture detection (a plain stand-in answering 2D
// for a picture it can read) and the photo decode: setTextureImg reads the image's size from its header
// and getTextureAll hands out a texture id (as the GL texture the plug-in uploads), kept until clearTexture.
using System;
using System.Collections.Generic;
using System.IO;

#pragma warning disable CS8981 // the Java class name is lower case
namespace com.example.test_bitmap
{
    public class texture
    {
        static readonly Dictionary<int, string> textures = new Dictionary<int, string>();
        static int lastTextureId;

        string[] videoPath = new string[0], imagesPath = new string[0];
        string decodedPath;

        public void setContext(android.app.Activity activity) { }

        public void proProcessVideoPath() { videoPath = android.os.Storage.Videos(); }
        public string[] getVideoPath() { return videoPath; }
        public void proProcessImagesPath() { imagesPath = android.os.Storage.Images(); }
        public string[] getImagesPath() { return imagesPath; }

        // A video's frame is not decoded: a 16:9 placeholder PNG stands for it. No file, no thumbnail.
        public byte[] getVideoThumbnail(string path)
        {
            if (!File.Exists(path) || !android.os.Storage.IsVideo(path)) return new byte[0];
            return Png(160, 90);
        }

        // PNG and JPEG files are their own thumbnail; other images get a small PNG of their shape.
        public byte[] getImagesThumbnail(string path)
        {
            if (!File.Exists(path)) return new byte[0];
            var bytes = File.ReadAllBytes(path);
            var size = ImageSize(bytes);
            if (size == null) return new byte[0];
            if (IsPng(bytes) || IsJpeg(bytes)) return bytes;
            float scale = Math.Min(1f, 256f / Math.Max(size[0], size[1]));
            return Png(Math.Max(1, (int)(size[0] * scale)), Math.Max(1, (int)(size[1] * scale)));
        }

        // A local video that is not there cannot be read: the detection fails as the decode does.
        public int PicDetect2D3D(string path, bool isYouTube)
        {
            if (!isYouTube && !File.Exists(path)) throw new FileNotFoundException("Unable to read a frame: " + path + " (No such file or directory)");
            return 0;
        }

        // Decodes the photo (on the caller's worker thread): its width and height.
        public int[] setTextureImg(string path, int mode)
        {
            if (!File.Exists(path)) throw new FileNotFoundException("Unable to decode stream: " + path + " (No such file or directory)");
            var size = ImageSize(File.ReadAllBytes(path));
            if (size == null) throw new InvalidDataException("Unable to decode stream: " + path + " is not an image");
            lock (textures) decodedPath = path;
            return size;
        }

        // Uploads the last decoded photo: its texture id, 0 when nothing was decoded.
        public int getTextureAll()
        {
            lock (textures)
            {
                if (decodedPath == null) return 0;
                textures[++lastTextureId] = decodedPath;
                decodedPath = null;
                return lastTextureId;
            }
        }

        public void clearTexture(int id) { lock (textures) textures.Remove(id); }

        // The image file behind a texture id that getTextureAll gave and clearTexture has not freed (or null).
        public static string TextureFile(int id) { lock (textures) return textures.TryGetValue(id, out var path) ? path : null; }

        static bool IsPng(byte[] b) { return b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G'; }
        static bool IsJpeg(byte[] b) { return b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8; }
        static int Be16(byte[] b, int i) { return b[i] << 8 | b[i + 1]; }
        static int Le16(byte[] b, int i) { return b[i] | b[i + 1] << 8; }
        static int Le24(byte[] b, int i) { return b[i] | b[i + 1] << 8 | b[i + 2] << 16; }
        static bool Tag(byte[] b, int i, string tag)
        {
            if (b.Length < i + tag.Length) return false;
            for (int k = 0; k < tag.Length; k++) if (b[i + k] != tag[k]) return false;
            return true;
        }

        // Width and height from a PNG, JPEG, GIF, BMP or WebP header; null when the bytes are none of these.
        static int[] ImageSize(byte[] b)
        {
            if (IsPng(b)) return new[] { Be16(b, 16) << 16 | Be16(b, 18), Be16(b, 20) << 16 | Be16(b, 22) };
            if (IsJpeg(b))
            {
                for (int i = 2; i + 9 < b.Length;)
                {
                    if (b[i] != 0xFF) return null;
                    int marker = b[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new[] { Be16(b, i + 7), Be16(b, i + 5) };
                    i += 2 + Be16(b, i + 2);
                }
                return null;
            }
            if (Tag(b, 0, "GIF8") && b.Length >= 10) return new[] { Le16(b, 6), Le16(b, 8) };
            if (Tag(b, 0, "BM") && b.Length >= 26) return new[] { BitConverter.ToInt32(b, 18), Math.Abs(BitConverter.ToInt32(b, 22)) };
            if (Tag(b, 0, "RIFF") && Tag(b, 8, "WEBP") && b.Length >= 30)
            {
                if (Tag(b, 12, "VP8 ")) return new[] { Le16(b, 26) & 0x3FFF, Le16(b, 28) & 0x3FFF };
                if (Tag(b, 12, "VP8L")) { int v = b[21] | b[22] << 8 | b[23] << 16 | b[24] << 24; return new[] { (v & 0x3FFF) + 1, (v >> 14 & 0x3FFF) + 1 }; }
                if (Tag(b, 12, "VP8X")) return new[] { Le24(b, 24) + 1, Le24(b, 27) + 1 };
            }
            return null;
        }

        // A plain grey picture of the given size.
        static byte[] Png(int width, int height) { return global::Png.Make(width, height, new byte[] { 0x60, 0x60, 0x60 }); }
    }
}
