// The host example: what Unity does when it starts the player. It registers the scenes, loads the
// first one ("Start", or the one named on the command line) and runs the stand-in player loop.
// HOST_INPUT, when set, is what the phone's user does once the scene has started: steps split by ';',
// one a frame, each a key pressed for a frame (a KeyCode name, e.g. "Escape") or "click:" and the path of
// a Button's GameObject, clicked once it has shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
            var steps = new Queue<string>((Environment.GetEnvironmentVariable("HOST_INPUT") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries));
            KeyCode? held = null;
            bool shown = false;
            Engine.RunUntil(() =>
            {
                if (held != null) { Input.ReleaseKey(held.Value); held = null; }
                if (steps.Count == 0 || Time.frameCount < 1) return false;
                var step = steps.Peek();
                if (step.StartsWith("click:"))
                {
                    // A button is clicked in the frame after it shows, as a user sees it first.
                    var target = GameObject.Find(step.Substring(6));
                    if (target == null || !shown) { shown = target != null; return false; }
                    shown = false;
                    target.GetComponent<Button>().onClick.Invoke();
                }
                else { held = (KeyCode)Enum.Parse(typeof(KeyCode), step); Input.PressKey(held.Value); }
                steps.Dequeue();
                return false;
            }, float.MaxValue);
            return 0;
        }
    }
}
