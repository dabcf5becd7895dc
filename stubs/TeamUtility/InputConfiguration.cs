// Stand-in for the TeamUtility.IO input library's data: PlayerID, InputType, InputConfiguration (a named set
// of axes) and AxisConfiguration (one named axis or button read from the stand-in UnityEngine.Input).
// Joystick axes are read as the Input axes named "joystick J axis A" (J = joystick + 1, A = axis);
// JoystickButtonN and Joystick1ButtonN are the same button (one joystick is connected).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    public enum PlayerID { One, Two, Three, Four }

    public enum InputType { Button, DigitalAxis, AnalogAxis }

    public class InputConfiguration
    {
        public string name;
        public List<AxisConfiguration> axes = new List<AxisConfiguration>();
        public InputConfiguration() : this("New Configuration") { }
        public InputConfiguration(string name) { this.name = name; }
    }

    public class AxisConfiguration
    {
        public const int MaxJoystickAxes = 28;
        public string name;
        public InputType type = InputType.Button;
        public KeyCode positive, negative, altPositive, altNegative;
        public int axis, joystick;
        public bool invert;
        public float deadZone;

        public AxisConfiguration() : this("New Axis") { }
        public AxisConfiguration(string name) { this.name = name; }
        public static AxisConfiguration Button(string name, KeyCode positive, KeyCode altPositive = KeyCode.None) { return new AxisConfiguration(name) { type = InputType.Button, positive = positive, altPositive = altPositive }; }
        public static AxisConfiguration Analog(string name, int joystick, int axis, bool invert = false, float deadZone = 0.1f) { return new AxisConfiguration(name) { type = InputType.AnalogAxis, joystick = joystick, axis = axis, invert = invert, deadZone = deadZone }; }

        // Only an analog axis takes a joystick axis.
        public void SetAnalogAxis(int joystick, int axis)
        {
            if (type != InputType.AnalogAxis) return;
            this.joystick = Math.Max(0, joystick);
            this.axis = Math.Max(0, Math.Min(axis, MaxJoystickAxes - 1));
        }

        public void Copy(AxisConfiguration source)
        {
            name = source.name; type = source.type;
            positive = source.positive; negative = source.negative; altPositive = source.altPositive; altNegative = source.altNegative;
            axis = source.axis; joystick = source.joystick; invert = source.invert; deadZone = source.deadZone;
        }

        public static string JoystickAxisName(int joystick, int axis) { return "joystick " + (joystick + 1) + " axis " + axis; }

        // Unity's JoystickButtonN (any joystick) and Joystick1ButtonN: one joystick, so either name reads the same button.
        static KeyCode Twin(KeyCode key)
        {
            int k = (int)key;
            if (k >= (int)KeyCode.JoystickButton0 && k <= (int)KeyCode.JoystickButton19) return (KeyCode)(k - (int)KeyCode.JoystickButton0 + (int)KeyCode.Joystick1Button0);
            if (k >= (int)KeyCode.Joystick1Button0 && k <= (int)KeyCode.Joystick1Button19) return (KeyCode)(k - (int)KeyCode.Joystick1Button0 + (int)KeyCode.JoystickButton0);
            return KeyCode.None;
        }
        internal static bool Held(KeyCode key) { if (key == KeyCode.None) return false; var t = Twin(key); return Input.GetKey(key) || (t != KeyCode.None && Input.GetKey(t)); }
        internal static bool Down(KeyCode key) { if (key == KeyCode.None) return false; var t = Twin(key); return Input.GetKeyDown(key) || (t != KeyCode.None && Input.GetKeyDown(t)); }

        // No smoothing: a digital axis or button is -1, 0 or 1 at once, an analog axis is the joystick's value.
        public float GetAxis()
        {
            float v;
            switch (type)
            {
                case InputType.AnalogAxis:
                    v = Input.GetAxis(JoystickAxisName(joystick, axis));
                    if (Math.Abs(v) < deadZone) v = 0f;
                    break;
                case InputType.DigitalAxis:
                    v = (Held(positive) || Held(altPositive) ? 1f : 0f) - (Held(negative) || Held(altNegative) ? 1f : 0f);
                    break;
                default:
                    v = Held(positive) || Held(altPositive) ? 1f : 0f;
                    break;
            }
            return invert ? -v : v;
        }
        public float GetAxisRaw() { return GetAxis(); }
        public bool GetButton() { return type != InputType.AnalogAxis && (Held(positive) || Held(altPositive)); }
        public bool GetButtonDown() { return type != InputType.AnalogAxis && (Down(positive) || Down(altPositive)); }
    }
}
