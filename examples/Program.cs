// The host example: what Unity does when it starts the player. It registers the scenes, loads the
// first one ("Start", or the one named on the command line) and runs the stand-in player loop.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The video service stand-in on this machine, unless the settings already name a service.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELREVAN_YOUTUBE_API_URL")))
                Environment.SetEnvironmentVariable("ELREVAN_YOUTUBE_API_URL", VideoService.Start());
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ELREVAN_PING_ADDRESS")))
                Environment.SetEnvironmentVariable("ELREVAN_PING_ADDRESS", "127.0.0.1");
            Scenes.Register();
            Engine.LoadScene(args.Length > 0 ? args[0] : Scenes.Start);
            Engine.Run();
            return 0;
        }
    }
}
