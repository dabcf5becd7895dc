// The host example: what Unity does when it starts the player. It registers the scenes, loads the
// first one ("Start", or the one named on the command line) and runs the stand-in player loop.
// HOST_INPUT, when set, is what the phone's user does once the scene has started (see Steps).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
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
            Steps(Environment.GetEnvironmentVariable("HOST_INPUT") ?? "", float.MaxValue);
            Engine.Run();
            return 0;
        }

        // Runs the player loop through the user's steps, split by ';', one a frame; true once all are done.
        // A step is a key pressed for a frame (a KeyCode name, e.g. "Escape"), "axis:<name>=<value>" an input
        // axis held at the value for a frame (a gamepad's stick, e.g. "axis:joystick 1 axis 0=1"), or one on
        // the object at a path, taken in the frame after it shows: "click:<path>" a pointer click (a Button
        // presses, a Toggle flips), "slide:<path>=<value>" a finger moving a Slider or a Scrollbar to the value
        // and letting go, "gaze:<path>" or "gaze:<path>@<point>" looking at it (at the point along it, 0 to 1;
        // its middle if none named). "gaze:" alone looks at nothing.
        public static bool Steps(string input, float seconds)
        {
            var steps = new Queue<string>(input.Split(';', StringSplitOptions.RemoveEmptyEntries));
            KeyCode? held = null;
            string tilted = null;
            bool shown = false;
            return Engine.RunUntil(() =>
            {
                if (held != null) { Input.ReleaseKey(held.Value); held = null; }
                if (tilted != null) { Input.SetAxis(tilted, 0f); tilted = null; }
                if (steps.Count == 0) return true;
                if (Time.frameCount < 1) return false;
                var step = steps.Peek();
                int colon = step.IndexOf(':');
                if (colon < 0) { held = (KeyCode)Enum.Parse(typeof(KeyCode), step); Input.PressKey(held.Value); }
                else if (step.StartsWith("axis:"))
                {
                    var axis = step.Substring(5).Split('=');
                    Input.SetAxis(tilted = axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                }
                else if (step == "gaze:") GazeInputModule.LookAt(null, 0f);
                else
                {
                    var kind = step.Substring(0, colon);
                    var parts = step.Substring(colon + 1).Split('=', '@');
                    float value = parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0.5f;
                    // The user acts on an object in the frame after it shows, as they see it first.
                    var target = GameObject.Find(parts[0]);
                    if (target == null || !shown) { shown = target != null; return false; }
                    shown = false;
                    var pointer = new PointerEventData(EventSystem.current);
                    if (kind == "click") ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
                    else if (kind == "gaze") GazeInputModule.LookAt(target, value);
                    else
                    {
                        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerDownHandler);
                        var slider = target.GetComponent<Slider>();
                        if (slider != null) slider.value = value; else target.GetComponent<Scrollbar>().value = value;
                        ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerUpHandler);
                    }
                }
                steps.Dequeue();
                return false;
            }, seconds);
        }
    }
}
