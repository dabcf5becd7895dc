// Stand-in for the TeamUtility.IO InputManager: a MonoBehaviour singleton holding the input configurations
// that the scene gives it (inspector values: inputConfigurations, playerOneDefault), the current
// configuration of each player, the axis and button reads fed by the stand-in UnityEngine.Input, the
// joystick button and axis scans, and Save/Load through an IInputSaver/IInputLoader.
// A scan calls its handler with the button or axis pressed (the scan ends when the handler returns true),
// and with KeyCode.None / -1 when it times out, is cancelled or is replaced by a new scan (then it ends).
// Input pressed in the frame that starts a scan is not taken (it is the press that started the scan).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeamUtility.IO
{
    public delegate bool KeyScanHandler(KeyCode key, object[] userData);
    public delegate bool AxisScanHandler(int axis, object[] userData);

    public class InputManager : MonoBehaviour
    {
        public const float AxisScanThreshold = 0.5f;
        const int ScanJoysticks = 4;
        public List<InputConfiguration> inputConfigurations = new List<InputConfiguration>();
        public string playerOneDefault;
        public bool dontDestroyOnLoad;

        static InputManager instance;
        readonly Dictionary<PlayerID, string> current = new Dictionary<PlayerID, string>();
        readonly HashSet<string> reportedMissing = new HashSet<string>();
        KeyScanHandler keyHandler;
        AxisScanHandler axisHandler;
        int? scanJoystick;
        float scanEnd;
        int scanStartFrame;
        KeyCode scanCancelKey;
        object[] scanUserData;

        static InputManager Instance { get { return instance ? instance : null; } }

        void Awake()
        {
            if (Instance != null && instance != this) { Destroy(this); return; }
            instance = this;
            if (dontDestroyOnLoad) DontDestroyOnLoad(gameObject);
        }
        void OnDestroy() { if (ReferenceEquals(instance, this)) instance = null; }

        void Update()
        {
            if (keyHandler == null && axisHandler == null) return;
            if (Time.frameCount == scanStartFrame) return;
            if (Time.realtimeSinceStartup >= scanEnd || (scanCancelKey != KeyCode.None && Input.GetKeyDown(scanCancelKey))) { StopScan(); return; }
            if (keyHandler != null)
            {
                var key = ScannedButton();
                var handler = keyHandler;
                if (key != KeyCode.None && handler(key, scanUserData) && keyHandler == handler) ClearScan();
            }
            else
            {
                int axis = ScannedAxis();
                var handler = axisHandler;
                if (axis >= 0 && handler(axis, scanUserData) && axisHandler == handler) ClearScan();
            }
        }

        KeyCode ScannedButton()
        {
            for (int i = 0; i < 20; i++)
            {
                var any = KeyCode.JoystickButton0 + i;
                if (scanJoystick == null) { if (AxisConfiguration.Down(any)) return any; }
                else if (scanJoystick == 0 && Input.GetKeyDown(KeyCode.Joystick1Button0 + i)) return KeyCode.Joystick1Button0 + i;
            }
            return KeyCode.None;
        }
        int ScannedAxis()
        {
            int first = scanJoystick ?? 0, last = scanJoystick ?? ScanJoysticks - 1;
            for (int j = first; j <= last; j++)
                for (int a = 0; a < AxisConfiguration.MaxJoystickAxes; a++)
                    if (Math.Abs(Input.GetAxis(AxisConfiguration.JoystickAxisName(j, a))) >= AxisScanThreshold) return a;
            return -1;
        }

        void ClearScan() { keyHandler = null; axisHandler = null; scanUserData = null; }
        void StopScan()
        {
            var k = keyHandler; var a = axisHandler; var data = scanUserData;
            ClearScan();
            if (k != null) k(KeyCode.None, data);
            if (a != null) a(-1, data);
        }
        void BeginScan(KeyScanHandler k, AxisScanHandler a, int? joystick, float timeout, string cancelScanButton, object[] userData)
        {
            StopScan();
            keyHandler = k; axisHandler = a; scanJoystick = joystick; scanUserData = userData;
            scanEnd = Time.realtimeSinceStartup + timeout;
            scanStartFrame = Time.frameCount;
            KeyCode cancel;
            scanCancelKey = !string.IsNullOrEmpty(cancelScanButton) && Enum.TryParse(cancelScanButton.Replace(" ", ""), true, out cancel) ? cancel : KeyCode.None;
        }

        InputConfiguration Find(string name) { return name == null ? null : inputConfigurations.Find(c => c.name == name); }
        InputConfiguration Current(PlayerID player)
        {
            string name;
            var config = current.TryGetValue(player, out name) ? Find(name) : null;
            return config ?? (player == PlayerID.One ? Find(playerOneDefault) : null);
        }
        internal static AxisConfiguration Axis(string axisName, PlayerID player)
        {
            var config = Instance == null ? null : instance.Current(player);
            return config == null ? null : config.axes.Find(a => a.name == axisName);
        }
        static AxisConfiguration AxisOrReport(string axisName, PlayerID player)
        {
            var axis = Axis(axisName, player);
            if (axis == null && Instance != null && instance.reportedMissing.Add(player + "/" + axisName))
            {
                var config = instance.Current(player);
                Debug.LogError(string.Format("An axis named '{0}' does not exist in the active input configuration ('{1}') for player {2}", axisName, config == null ? "none" : config.name, player));
            }
            return axis;
        }

        public static bool anyKeyDown { get { return Input.anyKeyDown; } }
        public static bool GetMouseButtonDown(int index) { return Input.GetMouseButtonDown(index); }
        public static float GetAxis(string name, PlayerID playerID = PlayerID.One) { var a = AxisOrReport(name, playerID); return a == null ? 0f : a.GetAxis(); }
        public static float GetAxisRaw(string name, PlayerID playerID = PlayerID.One) { var a = AxisOrReport(name, playerID); return a == null ? 0f : a.GetAxisRaw(); }
        public static bool GetButton(string name, PlayerID playerID = PlayerID.One) { var a = AxisOrReport(name, playerID); return a != null && a.GetButton(); }
        public static bool GetButtonDown(string name, PlayerID playerID = PlayerID.One) { var a = AxisOrReport(name, playerID); return a != null && a.GetButtonDown(); }

        public static InputConfiguration GetInputConfiguration(string name) { return Instance == null ? null : instance.Find(name); }
        public static InputConfiguration GetInputConfiguration(PlayerID playerID) { return Instance == null ? null : instance.Current(playerID); }
        public static AxisConfiguration GetAxisConfiguration(PlayerID playerID, string axisName) { return Axis(axisName, playerID); }
        public static void SetInputConfiguration(string name, PlayerID playerID = PlayerID.One)
        {
            if (Instance == null) return;
            if (instance.Find(name) == null) { Debug.LogError(string.Format("An input configuration named '{0}' does not exist", name)); return; }
            instance.current[playerID] = name;
        }

        public static void StartJoystickButtonScan(KeyScanHandler scanHandler, int? joystick, float timeout, string cancelScanButton, params object[] userData)
        {
            if (Instance != null) instance.BeginScan(scanHandler, null, joystick, timeout, cancelScanButton, userData);
        }
        public static void StartJoystickAxisScan(AxisScanHandler scanHandler, int? joystick, float timeout, string cancelScanButton, params object[] userData)
        {
            if (Instance != null) instance.BeginScan(null, scanHandler, joystick, timeout, cancelScanButton, userData);
        }
        public static void CancelScan() { if (Instance != null) instance.StopScan(); }

        public static void Save(IInputSaver inputSaver)
        {
            if (Instance != null) inputSaver.Save(instance.inputConfigurations, instance.playerOneDefault);
        }
        // The loaded configurations replace the scene's; each player keeps its configuration by name when it is still there.
        public static void Load(IInputLoader inputLoader)
        {
            if (Instance == null) return;
            List<InputConfiguration> configurations;
            string defaultConfiguration;
            inputLoader.Load(out configurations, out defaultConfiguration);
            if (configurations == null) return;
            instance.inputConfigurations = configurations;
            instance.playerOneDefault = defaultConfiguration;
            foreach (var player in new List<PlayerID>(instance.current.Keys))
                if (instance.Find(instance.current[player]) == null) instance.current.Remove(player);
            instance.reportedMissing.Clear();
        }
    }
}
