// Stand-in for the TalesFromTheRift canvas keyboard: Open puts a keyboard object named "CanvasKeyboard(Clone)"
// (as the library's prefab instance is named) under the canvas, with four rows of key buttons
// (keyboard/Keys/RowN/Keys/<key>: digits, then the letter rows; the last row also has Space and Backspace).
// A key typed (its button clicked, or Type(string) called by the host or a test) lands in the input object's
// public string property "text"; Close destroys the keyboard.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace TalesFromTheRift
{
    public class CanvasKeyboard : MonoBehaviour
    {
        public enum CanvasKeyboardType { ASCIICapable }

        static readonly string[] Rows = { "1234567890", "qwertyuiop", "asdfghjkl", "zxcvbnm" };
        static readonly List<CanvasKeyboard> opened = new List<CanvasKeyboard>();
        public GameObject inputObject;
        public CanvasKeyboardType keyboardType;

        public static CanvasKeyboard Open(Canvas canvas, GameObject inputObject, CanvasKeyboardType keyboardType = CanvasKeyboardType.ASCIICapable)
        {
            opened.RemoveAll(k => !k);
            var keyboard = opened.Find(k => k.transform.parent == canvas.transform);
            if (keyboard == null) keyboard = Build(canvas.transform);
            keyboard.inputObject = inputObject;
            keyboard.keyboardType = keyboardType;
            return keyboard;
        }

        public static void Close()
        {
            foreach (var keyboard in opened) if (keyboard) Destroy(keyboard.gameObject);
            opened.Clear();
        }

        static CanvasKeyboard Build(Transform parent)
        {
            var root = Child("CanvasKeyboard(Clone)", parent);
            var keys = Child("Keys", root.transform);
            var keyboard = root.AddComponent<CanvasKeyboard>();
            for (int r = 0; r < Rows.Length; r++)
            {
                var row = Child("Keys", Child("Row" + r, keys.transform).transform).transform;
                foreach (char c in Rows[r]) Key(c.ToString(), c.ToString(), row, () => keyboard.Type(c.ToString()));
                if (r == Rows.Length - 1)
                {
                    Key("Space", " ", row, () => keyboard.Type(" "));
                    Key("Backspace", "<-", row, keyboard.Backspace);
                }
            }
            opened.Add(keyboard);
            return keyboard;
        }
        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }
        static void Key(string name, string label, Transform row, UnityEngine.Events.UnityAction press)
        {
            var key = Child(name, row);
            key.AddComponent<Button>().onClick.AddListener(press);
            Child("Text", key.transform).AddComponent<Text>().text = label;
        }

        // The input object's public string property "text" (an InputField's or a Text's).
        PropertyInfo TextProperty(out Component owner)
        {
            owner = null;
            if (inputObject == null) return null;
            foreach (var c in inputObject.GetComponents<Component>())
            {
                var p = c.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (p != null && p.PropertyType == typeof(string) && p.CanRead && p.CanWrite) { owner = c; return p; }
            }
            return null;
        }
        public string text
        {
            get { Component c; var p = TextProperty(out c); return p == null ? string.Empty : (string)p.GetValue(c, null) ?? string.Empty; }
            set { Component c; var p = TextProperty(out c); if (p != null) p.SetValue(c, value ?? string.Empty, null); }
        }
        public void Type(string keys) { text += keys; }
        public void Backspace() { var t = text; if (t.Length > 0) text = t.Substring(0, t.Length - 1); }
    }
}
