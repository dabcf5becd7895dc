// Stand-in for the RTLService library: RTL.GetText turns logical-order text with right-to-left (Hebrew,
// Arabic) runs into the visual order that a left-to-right renderer shows, line by line. A plain form of the
// bidirectional algorithm: the line's direction is that of its first strong letter; digits keep their order
// and take the right-to-left side after a right-to-left letter; spaces and punctuation between two runs of
// one direction join them, others take the line's direction; then the runs are reversed by level and the
// brackets of right-to-left runs mirrored. No Arabic letter shaping.
using System.Linq;
using System.Text;

namespace RTLService
{
    public static class RTL
    {
        public enum NumberFormat { Arabic, Hindi }
        enum Kind { L, R, Digit, Neutral }

        static bool IsRtl(char c)
        {
            return (c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
        }
        static Kind KindOf(char c)
        {
            if (char.IsDigit(c)) return Kind.Digit;
            if (IsRtl(c)) return char.IsLetter(c) ? Kind.R : Kind.Neutral;
            return char.IsLetter(c) ? Kind.L : Kind.Neutral;
        }
        static char Mirror(char c)
        {
            switch (c)
            {
                case '(': return ')'; case ')': return '(';
                case '[': return ']'; case ']': return '[';
                case '{': return '}'; case '}': return '{';
                case '<': return '>'; case '>': return '<';
                default: return c;
            }
        }

        public static string GetText(string text) { return GetText(text, NumberFormat.Arabic); }
        public static string GetText(string text, NumberFormat numberFormat)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var lines = text.Split('\n').Select(l => l.EndsWith("\r") ? Line(l.Substring(0, l.Length - 1), numberFormat) + "\r" : Line(l, numberFormat));
            return string.Join("\n", lines);
        }

        static string Line(string line, NumberFormat numberFormat)
        {
            int n = line.Length;
            var kinds = line.Select(KindOf).ToArray();
            var first = kinds.FirstOrDefault(k => k == Kind.L || k == Kind.R);
            bool rtl = first == Kind.R;
            if (!rtl && !kinds.Contains(Kind.R)) return line;
            int baseLevel = rtl ? 1 : 0;

            // Digits after a left-to-right letter are left-to-right; otherwise they stay numbers.
            var strong = rtl ? Kind.R : Kind.L;
            for (int i = 0; i < n; i++)
            {
                if (kinds[i] == Kind.L || kinds[i] == Kind.R) strong = kinds[i];
                else if (kinds[i] == Kind.Digit && strong == Kind.L) kinds[i] = Kind.L;
            }
            // Neutrals between two runs of one direction (numbers count as right-to-left) take it; others the line's.
            for (int i = 0; i < n; )
            {
                if (kinds[i] != Kind.Neutral) { i++; continue; }
                int end = i;
                while (end < n && kinds[end] == Kind.Neutral) end++;
                var before = i == 0 ? (rtl ? Kind.R : Kind.L) : Side(kinds[i - 1]);
                var after = end == n ? (rtl ? Kind.R : Kind.L) : Side(kinds[end]);
                var resolved = before == after ? before : (rtl ? Kind.R : Kind.L);
                for (int j = i; j < end; j++) kinds[j] = resolved;
                i = end;
            }
            var levels = new int[n];
            for (int i = 0; i < n; i++)
            {
                if (baseLevel == 0) levels[i] = kinds[i] == Kind.R ? 1 : kinds[i] == Kind.Digit ? 2 : 0;
                else levels[i] = kinds[i] == Kind.R ? 1 : 2;
            }
            // Trailing spaces stay at the line's level.
            for (int i = n - 1; i >= 0 && char.IsWhiteSpace(line[i]); i--) levels[i] = baseLevel;

            var chars = line.ToCharArray();
            for (int i = 0; i < n; i++)
            {
                if (levels[i] % 2 == 1) chars[i] = Mirror(chars[i]);
                if (numberFormat == NumberFormat.Hindi && chars[i] >= '0' && chars[i] <= '9') chars[i] = (char)('\u0660' + (chars[i] - '0'));
            }
            var order = Enumerable.Range(0, n).ToArray();
            for (int level = levels.Max(); level >= 1; level--)
            {
                for (int i = 0; i < n; )
                {
                    if (levels[order[i]] < level) { i++; continue; }
                    int end = i;
                    while (end < n && levels[order[end]] >= level) end++;
                    System.Array.Reverse(order, i, end - i);
                    i = end;
                }
            }
            var result = new StringBuilder(n);
            foreach (int i in order) result.Append(chars[i]);
            return result.ToString();
        }

        static Kind Side(Kind k) { return k == Kind.Digit ? Kind.R : k; }
    }
}
