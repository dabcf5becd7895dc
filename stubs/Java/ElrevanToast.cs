// Stand-in for the toast Java plug-in (com.mirera.tool.ElrevanToast): showToast prints the text with its
// position, size and style (sent as the positions of the callers' enums) and keeps the last toast shown
// for a test to read (LastText, LastPosition, LastSize, LastStyle; null/empty before the first; Shown
// counts the toasts).
using System;

namespace com.mirera.tool
{
    public class ElrevanToast
    {
        static readonly string[] positions = { "CENTER", "CENTER_BOTTOM", "CENTER_TOP", "CENTER_LEFT", "CENTER_RIGHT", "LEFT_TOP", "RIGHT_TOP", "LEFT_BOTTOM", "RIGHT_BOTTOM" };
        static readonly string[] sizes = { "SMALL", "MEDIUM", "LARGE" };
        static readonly string[] styles = { "INFO", "ERROR", "DEBUG" };
        static readonly ElrevanToast single = new ElrevanToast();

        public static string LastText { get; private set; }
        public static string LastPosition { get; private set; } = "";
        public static string LastSize { get; private set; } = "";
        public static string LastStyle { get; private set; } = "";
        public static int Shown { get; private set; }

        public static ElrevanToast getInstance() { return single; }

        // duration: 0 short, 1 long (Toast.LENGTH_SHORT, LENGTH_LONG); the callers pass 300 as the last
        // argument, whose meaning they do not state: it is not used.
        public void showToast(android.app.Activity activity, string msg, int pos, int size, int style, int duration, int unused)
        {
            LastPosition = Name(positions, pos); LastSize = Name(sizes, size); LastStyle = Name(styles, style);
            LastText = msg;
            Shown++;
            Console.WriteLine("Toast [" + LastPosition + ", " + LastSize + ", " + LastStyle + (duration == 1 ? ", long" : ", short") + "] " + msg);
        }

        static string Name(string[] names, int i) { return i >= 0 && i < names.Length ? names[i] : i.ToString(); }
    }
}
