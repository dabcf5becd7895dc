// The cinema scene's "EventHandler": the online video search (ElrevanYoutubeSearch, which needs a network
// test and a Timer beside it), the stream fetcher (YoutubeVideo) and the language holder
// (VideoInfoEventHandler); and "TimerYouTubeStreamInfoHandler", the Timer that YouTubeStreamInfoHandler
// looks up by name. The 2D screen's scripts find "EventHandler" as a child of their scene root, so
// BuildVideoSelect moves it under "VideoSelectControlSystem".
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        // Results asked per request (the inspector value of ElrevanYoutubeSearch.maxresults): two pages of
        // the VR grid (6 a page) and one batch of the 2D grid (12).
        public const int YouTubeMaxResults = 12;

        static partial void BuildEventHandler()
        {
            var eventHandler = new GameObject("EventHandler", typeof(ElrevanNetworkTestControl), typeof(Timer), typeof(YoutubeVideo),
                typeof(VideoInfoEventHandler), typeof(ElrevanYoutubeSearch));
            eventHandler.GetComponent<ElrevanYoutubeSearch>().maxresults = YouTubeMaxResults;
            eventHandler.GetComponent<VideoInfoEventHandler>().language = SystemLanguage.English;

            // The background stream download's wait (only used when that download is switched on).
            var streamInfoTimer = new GameObject("TimerYouTubeStreamInfoHandler", typeof(Timer)).GetComponent<Timer>();
            streamInfoTimer.Duration = 1f;
            streamInfoTimer.CheckPeriod = 0.1f;
        }
    }
}
