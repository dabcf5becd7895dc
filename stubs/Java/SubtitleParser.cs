// Stand-in for the subtitle parser Java plug-in (com.mirera.subtitleparser.SubtitleParser): it parses a
// .srt file (index, "hh:mm:ss,mmm --> hh:mm:ss,mmm", text lines, blank line; the Dialogue lines of an
// .ass/.ssa file too), answers the line on screen at a time in milliseconds ("" between lines), and
// counts the right-to-left characters of a line (-1 when it has none). It keeps the activity it was given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace com.mirera.subtitleparser
{
    public class SubtitleParser
    {
        class Cue { public int start, end; public string text; }

        static readonly SubtitleParser single = new SubtitleParser();
        static readonly Regex time = new Regex(@"(\d+):(\d{1,2}):(\d{1,2})[,.](\d{1,3})");
        List<Cue> cues = new List<Cue>();

        public static SubtitleParser instance() { return single; }

        public android.app.Activity context { get; private set; }
        public void setContext(android.app.Activity context) { this.context = context; }

        public bool openSubtitle(string path)
        {
            cues = new List<Cue>();
            if (path == null || !File.Exists(path)) return false;
            var lines = File.ReadAllText(path).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            var ext = Path.GetExtension(path).ToLowerInvariant();
            var parsed = ext == ".ass" || ext == ".ssa" ? ParseAss(lines) : ParseSrt(lines);
            cues = parsed.OrderBy(c => c.start).ToList();
            return cues.Count > 0;
        }

        public string querySubtitle(int ms)
        {
            return string.Join("\n", cues.Where(c => c.start <= ms && ms < c.end).Select(c => c.text));
        }

        public int CheckBidiNeedCount(string text)
        {
            int count = 0;
            foreach (var r in (text ?? "").EnumerateRunes())
            {
                int v = r.Value;
                if ((v >= 0x0590 && v <= 0x08FF) || (v >= 0xFB1D && v <= 0xFDFF) || (v >= 0xFE70 && v <= 0xFEFF)
                    || (v >= 0x10800 && v <= 0x10FFF) || (v >= 0x1E800 && v <= 0x1EFFF)) count++;
            }
            return count > 0 ? count : -1;
        }

        public void closeSubtitle() { cues = new List<Cue>(); }

        static int Millis(Match m)
        {
            return ((int.Parse(m.Groups[1].Value) * 60 + int.Parse(m.Groups[2].Value)) * 60 + int.Parse(m.Groups[3].Value)) * 1000
                + int.Parse(m.Groups[4].Value.PadRight(3, '0'));
        }

        // Blocks are cut at blank lines; a block's timing line holds "-->", its text follows.
        static List<Cue> ParseSrt(string[] lines)
        {
            var list = new List<Cue>();
            for (int i = 0; i < lines.Length; i++)
            {
                if (!lines[i].Contains("-->")) continue;
                var parts = lines[i].Split(new[] { "-->" }, StringSplitOptions.None);
                Match from = time.Match(parts[0]), to = time.Match(parts[1]);
                var text = new StringBuilder();
                for (i++; i < lines.Length && lines[i].Trim().Length > 0; i++)
                    text.Append(text.Length > 0 ? "\n" : "").Append(Regex.Replace(lines[i].TrimEnd(), @"</?font[^>]*>|\{\\[^}]*\}", ""));
                if (from.Success && to.Success) list.Add(new Cue { start = Millis(from), end = Millis(to), text = text.ToString() });
            }
            return list;
        }

        // [Events]: "Format:" names the fields (Start, End, Text last); each "Dialogue:" line is a cue.
        static List<Cue> ParseAss(string[] lines)
        {
            var list = new List<Cue>();
            var format = new List<string> { "Layer", "Start", "End", "Style", "Name", "MarginL", "MarginR", "MarginV", "Effect", "Text" };
            foreach (var line in lines)
            {
                if (line.StartsWith("Format:")) format = line.Substring(7).Split(',').Select(f => f.Trim()).ToList();
                if (!line.StartsWith("Dialogue:") || !format.Contains("Text")) continue;
                var fields = line.Substring(9).Split(new[] { ',' }, format.Count);
                if (fields.Length < format.Count) continue;
                Match from = time.Match(fields[format.IndexOf("Start")]), to = time.Match(fields[format.IndexOf("End")]);
                var text = Regex.Replace(fields[format.IndexOf("Text")], @"\{[^}]*\}", "").Replace("\\N", "\n").Replace("\\n", "\n").Replace("\\h", " ");
                if (from.Success && to.Success) list.Add(new Cue { start = Millis(from), end = Millis(to), text = text.Trim() });
            }
            return list;
        }
    }
}
