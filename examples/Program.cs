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
            Scenes.Register();
            Engine.LoadScene(args.Length > 0 ? args[0] : Scenes.Start);
            Engine.Run();
            return 0;
        }
    }
}
