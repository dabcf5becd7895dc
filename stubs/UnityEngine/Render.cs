// Stand-in for Unity's rendering-side types (Texture, Texture2D, Sprite, Shader, Material, Renderer,
// MeshRenderer, Mesh, MeshFilter, Camera, LayerMask, Font) and the immediate-mode GUI (GUI, GUIStyle, Event):
// they hold their values and draw nothing. Texture2D keeps the image bytes it loads and reads width and
// height from the PNG or JPEG header; no pixels are decoded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Texture : Object
    {
        internal IntPtr nativePtr;
        public int width { get; internal set; }
        public int height { get; internal set; }
        public IntPtr GetNativeTexturePtr() { return nativePtr; }
    }

    public class Texture2D : Texture
    {
        byte[] data;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            name = ""; this.width = width; this.height = height; this.format = format;
            // The native pointer is the instance id, not a graphics texture handle as in Unity,
            // unless CreateExternalTexture replaces it.
            nativePtr = (IntPtr)GetInstanceID();
        }

        // A texture over one that the plug-in made (the photo decoder's GL texture id).
        public static Texture2D CreateExternalTexture(int width, int height, TextureFormat format, bool mipmap, bool linear, IntPtr nativeTex)
        {
            return new Texture2D(width, height, format, mipmap) { nativePtr = nativeTex };
        }
        /// <summary>
        /// Does nothing; Unity uploads the changed pixels to the GPU here.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }

        // PNG (size from IHDR) or JPEG (size from the SOF0/1/2 frame header); anything else fails and leaves,
        // as Unity, an 8x8 placeholder.
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }
        /// <summary>
        /// markNonReadable is ignored and the bytes are kept; in Unity true drops the CPU-side copy
        /// after upload.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            int w, h;
            if (ReadPngSize(data, out w, out h)) format = TextureFormat.ARGB32;
            else if (ReadJpegSize(data, out w, out h)) format = TextureFormat.RGB24;
            else { width = height = 8; this.data = null; return false; }
            width = w; height = h; this.data = (byte[])data.Clone();
            return true;
        }
        static int Be16(byte[] d, int i) { return d[i] << 8 | d[i + 1]; }
        static bool ReadPngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (d == null || d.Length < 24 || !d.Take(8).SequenceEqual(sig) || d[12] != 'I' || d[13] != 'H' || d[14] != 'D' || d[15] != 'R') return false;
            w = Be16(d, 16) << 16 | Be16(d, 18); h = Be16(d, 20) << 16 | Be16(d, 22);
            return w > 0 && h > 0;
        }
        static bool ReadJpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return false;
            int i = 2;
            while (i + 3 < d.Length)
            {
                if (d[i] != 0xFF) return false;
                int m = d[i + 1];
                if (m == 0xFF) { i++; continue; }
                if (m == 0x01 || (m >= 0xD0 && m <= 0xD8)) { i += 2; continue; }
                if (m == 0xD9 || m == 0xDA) return false;
                if (m == 0xC0 || m == 0xC1 || m == 0xC2)
                {
                    if (i + 8 >= d.Length) return false;
                    h = Be16(d, i + 5); w = Be16(d, i + 7);
                    return w > 0 && h > 0;
                }
                i += 2 + Be16(d, i + 2);
            }
            return false;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        // pivot is given normalized and kept in pixels, as Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { name = "", texture = texture, rect = rect, pivot = new Vector2(rect.width * pivot.x, rect.height * pivot.y), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>
        /// Any non-empty name yields one cached shader; Unity returns null for a shader not in the
        /// build.
        /// </summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (shaders) { Shader s; if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name }; return s; }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Renderer instanceOwner;

        public Material(Shader shader) { name = ""; this.shader = shader; colors["_Color"] = new Color(1f, 1f, 1f, 1f); }
        public Material(Material source)
        {
            name = source.name; shader = source.shader;
            textures = new Dictionary<string, Texture>(source.textures); floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors); keywords = new HashSet<string>(source.keywords);
        }
        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return textures.TryGetValue(name, out t) ? t : null; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float f; return floats.TryGetValue(name, out f) ? f : 0f; }
        public void SetColor(string name, Color value) { colors[name] = value; }
        public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
    }

    // material / materials give this renderer its own copies of the shared materials on first use, as Unity.
    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        public bool enabled { get; set; } = true;
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new[] { value }; else m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
        public Material material
        {
            get { if (m_Materials.Length == 0) m_Materials = new Material[1]; return Instance(0); }
            set { sharedMaterial = value; }
        }
        public Material[] materials
        {
            get { for (int i = 0; i < m_Materials.Length; i++) Instance(i); return (Material[])m_Materials.Clone(); }
            set { m_Materials = (Material[])value.Clone(); }
        }
        Material Instance(int i)
        {
            var m = m_Materials[i];
            if (m != null && m.instanceOwner == this) return m;
            var copy = m == null ? new Material(Shader.Find("Standard")) : new Material(m) { name = m.name + " (Instance)" };
            copy.instanceOwner = this;
            return m_Materials[i] = copy;
        }
    }
    public class MeshRenderer : Renderer { }

    public sealed class Mesh : Object
    {
        int[] tris = new int[0];
        internal MeshFilter instanceOwner;
        public Mesh() { name = ""; }
        internal Mesh(Mesh source) { name = source.name + " Instance"; tris = (int[])source.tris.Clone(); }
        public int[] triangles { get { return (int[])tris.Clone(); } set { tris = (int[])value.Clone(); } }
    }

    // mesh gives this filter its own copy of the shared mesh on first use, as Unity.
    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
        public Mesh mesh
        {
            get
            {
                if (m_Mesh != null && m_Mesh.instanceOwner == this) return m_Mesh;
                m_Mesh = m_Mesh == null ? new Mesh() : new Mesh(m_Mesh);
                m_Mesh.instanceOwner = this;
                return m_Mesh;
            }
            set { m_Mesh = value; }
        }
    }

    // Layers by name: Unity's built-in ones, and each other name (a layer of the project's settings) given
    // the next free user layer the first time it is asked for.
    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        public int value { get; set; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                int i = names.IndexOf(layerName);
                if (i < 0 && names.Count < 32) { names.Add(layerName); i = names.Count - 1; }
                return i;
            }
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }


    public class Camera : Behaviour
    {
        // The first enabled camera, on an active object, tagged MainCamera.
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); } }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float depth { get; set; }
    }

    public sealed class Font : Object
    {
        public Font() { name = ""; }
        public Font(string name) { this.name = name; }
    }

    public sealed class GUIStyleState
    {
        public Color textColor { get; set; } = new Color(0f, 0f, 0f, 1f);
    }

    public sealed class GUIStyle
    {
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    // Immediate-mode GUI calls draw nothing; the texts of the labels of the frame's OnGUI pass are kept
    // (Labels) for a test to read.
    public static class GUI
    {
        static readonly List<string> labels = new List<string>();
        public static IReadOnlyList<string> Labels { get { return labels.ToArray(); } }
        internal static void BeginPass() { labels.Clear(); }
        public static void Label(Rect position, string text) { labels.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
    }

    public enum EventType { KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }

    // Event.current is the frame's keyboard input as the GUI would see it: a key pressed, else a key
    // released this frame, else a repaint.
    public sealed class Event
    {
        static Event frameEvent;
        static int frameEventFrame = -1;
        static readonly KeyCode[] keyboardKeys = ((KeyCode[])Enum.GetValues(typeof(KeyCode))).Where(k => k != KeyCode.None && k < KeyCode.Mouse0).ToArray();

        public EventType type { get; set; }
        public KeyCode keyCode { get; set; }
        public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
        public void Use() { type = EventType.Used; }

        public static Event current
        {
            get
            {
                if (frameEventFrame == Time.frameCount && frameEvent != null) return frameEvent;
                var e = new Event { type = EventType.Repaint };
                // At most one key per frame is reported, the lowest KeyCode, while Unity sends a
                // separate key event for each key.
                var down = keyboardKeys.FirstOrDefault(Input.GetKeyDown);
                var up = keyboardKeys.FirstOrDefault(Input.GetKeyUp);
                if (down != KeyCode.None) { e.type = EventType.KeyDown; e.keyCode = down; }
                else if (up != KeyCode.None) { e.type = EventType.KeyUp; e.keyCode = up; }
                frameEvent = e; frameEventFrame = Time.frameCount;
                return e;
            }
        }
    }
}
