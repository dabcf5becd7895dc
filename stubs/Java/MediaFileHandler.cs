// Stand-in for the media-file handler Java plug-in (org.videolan.MediaFileHandler): its discovery
// service lists the videos of the phone's storage (android.os.Storage) on a worker thread.
using System.Threading;

namespace org.videolan
{
    public class MediaFileHandler
    {
        static readonly MediaFileHandler instance = new MediaFileHandler();
        string[] videoPath = new string[0];

        public static MediaFileHandler getInstance() { return instance; }

        public void startMediaService(android.app.Activity context)
        {
            var discovery = new Thread(() => videoPath = android.os.Storage.Videos()) { IsBackground = true };
            discovery.Start();
        }

        public string[] getVideoPath() { return videoPath; }
    }
}
