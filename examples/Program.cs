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
        // A step is a key pressed for a frame (a KeyCode name, e.g. "Escape"), "tap" a finger on the screen for
        // a frame (mouse button 0), "axis:<name>=<value>" an input axis held at the value for a frame (a
        // gamepad's stick, e.g. "axis:joystick 1 axis 0=1"), "head:<x>,<y>,<z>" the phone's attitude in Euler
        // degrees, held until the next head step (a shake is a few head steps), "orientation:<name>" the
        // phone's DeviceOrientation, held, "say:<words>" the words the microphone hears at its next listening
        // session, or one on the object at a path, taken in the frame after it shows: "click:<path>" a pointer
        // click (a Button presses, a Toggle flips), "slide:<path>=<value>" a finger moving a Slider or a
        // Scrollbar to the value and letting go, "drag:<path>=<pixels>" a finger dragging a ScrollRect's
        // content up by the pixels (down if negative, past its end if that far) and letting go,
        // "type:<path>=<text>" the phone's keyboard typing the text into an InputField and ending the edit,
        // "gaze:<path>" or "gaze:<path>@<point>" looking at it (at the point along it, 0 to 1; its middle if
        // none named). "gaze:" alone looks at nothing.
        public static bool Steps(string input, float seconds)
        {
            var steps = new Queue<string>(input.Split(';', StringSplitOptions.RemoveEmptyEntries));
            KeyCode? held = null;
            string tilted = null;
            bool shown = false, tapped = false;
            return Engine.RunUntil(() =>
            {
                if (held != null) { Input.ReleaseKey(held.Value); held = null; }
                if (tilted != null) { Input.SetAxis(tilted, 0f); tilted = null; }
                if (tapped) { Input.ReleaseMouse(0); tapped = false; }
                if (steps.Count == 0) return true;
                if (Time.frameCount < 1) return false;
                var step = steps.Peek();
                int colon = step.IndexOf(':');
                if (step == "tap") { Input.PressMouse(0); tapped = true; }
                else if (colon < 0) { held = (KeyCode)Enum.Parse(typeof(KeyCode), step); Input.PressKey(held.Value); }
                else if (step.StartsWith("axis:"))
                {
                    var axis = step.Substring(5).Split('=');
                    Input.SetAxis(tilted = axis[0], float.Parse(axis[1], CultureInfo.InvariantCulture));
                }
                else if (step.StartsWith("head:"))
                {
                    var angles = Array.ConvertAll(step.Substring(5).Split(','), a => float.Parse(a, CultureInfo.InvariantCulture));
                    Input.gyro.attitude = Quaternion.Euler(angles[0], angles[1], angles[2]);
                }
                else if (step.StartsWith("orientation:")) Input.deviceOrientation = (DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), step.Substring(12));
                else if (step.StartsWith("say:")) com.mirera.androidplugin.SpeechToText.QueueSpeech(step.Substring(4));
                else if (step == "gaze:") GazeInputModule.LookAt(null, 0f);
                else
                {
                    var kind = step.Substring(0, colon);
                    var parts = step.Substring(colon + 1).Split(new[] { '=', '@' }, 2);
                    float value = parts.Length > 1 && kind != "type" ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 0.5f;
                    // The user acts on an object in the frame after it shows, as they see it first.
                    var target = GameObject.Find(parts[0]);
                    if (target == null || !shown) { shown = target != null; return false; }
                    shown = false;
                    var pointer = new PointerEventData(EventSystem.current);
                    if (kind == "click") ExecuteEvents.Execute(target, pointer, ExecuteEvents.pointerClickHandler);
                    else if (kind == "gaze") GazeInputModule.LookAt(target, value);
                    else if (kind == "type")
                    {
                        var field = target.GetComponent<InputField>();
                        field.text = parts[1];
                        field.onEndEdit.Invoke(field.text);
                    }
                    else if (kind == "drag") target.GetComponent<ScrollRect>().content.localPosition += new Vector3(0, value, 0);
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
