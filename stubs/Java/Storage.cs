// Stand-in for the phone's storage that the media plug-ins read: the folder named by the PHONE_STORAGE
// setting (default /sdcard), its videos and images told apart by their extension.
using System;
using System.IO;
using System.Linq;

namespace android.os
{
    public static class Storage
    {
        static readonly string[] videoExtensions = { ".mp4", ".mkv", ".avi", ".3gp", ".mov", ".webm", ".flv", ".wmv", ".ts", ".m4v" };
        static readonly string[] imageExtensions = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".webp" };

        public static string Root { get { return Environment.GetEnvironmentVariable("PHONE_STORAGE") ?? "/sdcard"; } }

        static string[] Find(Func<string, bool> kind)
        {
            if (!Directory.Exists(Root)) return new string[0];
            return Directory.GetFiles(Root, "*", SearchOption.AllDirectories).Where(kind).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }
        public static bool IsVideo(string path) { return videoExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()); }
        public static bool IsImage(string path) { return imageExtensions.Contains(Path.GetExtension(path).ToLowerInvariant()); }
        public static string[] Videos() { return Find(IsVideo); }
        public static string[] Images() { return Find(IsImage); }
    }
}
