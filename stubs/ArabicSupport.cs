// Working replacement of the ArabicSupport library (ArabicFixer), written from scratch: joins Arabic
// and Persian letters into their contextual presentation forms (Unicode Arabic Presentation Forms
// A/B: isolated, final, initial, medial; lam-alef ligatures) and lays each line out for a
// left-to-right display (right-to-left runs reversed, runs of Latin letters and digits kept).
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public static class ArabicFixer
    {
        private const char Tatweel = '\u0640';
        private const string RightJoining = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649\u0698\u06C0";
        private const string Alefs = "\u0622\u0623\u0625\u0627"; // lam-alef ligatures FEF5.. in this order
        private const string Mirrored = "()[]{}<>\u00AB\u00BB";

        // letter -> isolated form (the other forms follow it: final, initial, medial)
        private static readonly Dictionary<char, char> Isolated = new Dictionary<char, char>();
        // any presentation form -> its letter
        private static readonly Dictionary<char, char> Letter = new Dictionary<char, char>();

        static ArabicFixer()
        {
            // Forms-B lists hamza..yeh in code order, each with as many forms as it has.
            int form = 0xFE80;
            for (char c = '\u0621'; c <= '\u064A'; c++)
            {
                if (c > '\u063A' && c < '\u0641')
                {
                    continue;
                }
                Add(c, (char)form);
                form += Forms(c);
            }
            Add('\u067E', '\uFB56'); // pe
            Add('\u0686', '\uFB7A'); // che
            Add('\u0698', '\uFB8A'); // zhe
            Add('\u06A9', '\uFB8E'); // keheh
            Add('\u06AF', '\uFB92'); // gaf
            Add('\u06C0', '\uFBA4'); // heh with yeh above
            Add('\u06CC', '\uFBFC'); // farsi yeh
        }

        private static void Add(char letter, char isolated)
        {
            Isolated[letter] = isolated;
            for (int i = 0; i < Forms(letter); i++)
            {
                Letter[(char)(isolated + i)] = letter;
            }
        }

        private static int Forms(char c)
        {
            return c == '\u0621' ? 1 : RightJoining.IndexOf(c) >= 0 ? 2 : 4;
        }

        private static bool IsMark(char c)
        {
            return (c >= '\u064B' && c <= '\u065F') || c == '\u0670' || (c >= '\u06D6' && c <= '\u06ED');
        }

        private static bool JoinsNext(char c)
        {
            return c == Tatweel || (Isolated.ContainsKey(c) && Forms(c) == 4);
        }

        private static bool JoinsPrev(char c)
        {
            return c == Tatweel || (Isolated.ContainsKey(c) && Forms(c) > 1);
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            var chars = new List<char>();
            foreach (char ch in str)
            {
                char c = Letter.TryGetValue(ch, out char l) ? l : ch;
                if (useHinduNumbers && c >= '0' && c <= '9')
                {
                    c = (char)('\u0660' + (c - '0'));
                }
                if (showTashkeel || !IsMark(c))
                {
                    chars.Add(c);
                }
            }
            string shaped = Shape(chars);
            var sb = new StringBuilder();
            int start = 0;
            for (int i = 0; i <= shaped.Length; i++)
            {
                if (i == shaped.Length || shaped[i] == '\n' || shaped[i] == '\r')
                {
                    sb.Append(Layout(shaped.Substring(start, i - start)));
                    if (i < shaped.Length)
                    {
                        sb.Append(shaped[i]);
                    }
                    start = i + 1;
                }
            }
            return sb.ToString();
        }

        private static int Step(List<char> chars, int i, int dir)
        {
            i += dir;
            while (i >= 0 && i < chars.Count && IsMark(chars[i]))
            {
                i += dir;
            }
            return i;
        }

        private static char At(List<char> chars, int i)
        {
            return i >= 0 && i < chars.Count ? chars[i] : '\0';
        }

        private static string Shape(List<char> chars)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i];
                if (!Isolated.TryGetValue(c, out char iso))
                {
                    sb.Append(c);
                    continue;
                }
                bool joinPrev = JoinsPrev(c) && JoinsNext(At(chars, Step(chars, i, -1)));
                int next = Step(chars, i, 1);
                int alef = c == '\u0644' ? Alefs.IndexOf(At(chars, next)) : -1;
                if (alef >= 0)
                {
                    sb.Append((char)(0xFEF5 + 2 * alef + (joinPrev ? 1 : 0)));
                    for (int m = i + 1; m < next; m++)
                    {
                        sb.Append(chars[m]);
                    }
                    i = next;
                    continue;
                }
                bool joinNext = JoinsNext(c) && JoinsPrev(At(chars, next));
                sb.Append((char)(iso + (joinPrev && joinNext ? 3 : joinNext ? 2 : joinPrev ? 1 : 0)));
            }
            return sb.ToString();
        }

        // 1: right-to-left letter, 0: left-to-right letter, 2: digit, -1: neutral
        private static int Direction(char c)
        {
            if (char.IsDigit(c))
            {
                return 2;
            }
            if ((c >= '\u0590' && c <= '\u08FF') || (c >= '\uFB1D' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF'))
            {
                return 1;
            }
            return char.IsLetter(c) ? 0 : -1;
        }

        private static string Layout(string line)
        {
            int n = line.Length;
            var dir = new int[n];
            int paragraph = -1;
            for (int i = 0; i < n; i++)
            {
                dir[i] = Direction(line[i]);
                if (paragraph < 0 && (dir[i] == 0 || dir[i] == 1))
                {
                    paragraph = dir[i];
                }
                if (dir[i] == 2)
                {
                    dir[i] = 0;
                }
            }
            if (System.Array.IndexOf(dir, 1) < 0)
            {
                return line;
            }
            // A neutral run takes the direction of both its neighbours when they agree, else the line's.
            var resolved = (int[])dir.Clone();
            for (int i = 0; i < n; i++)
            {
                if (dir[i] >= 0)
                {
                    continue;
                }
                int end = i;
                while (end < n && dir[end] < 0)
                {
                    end++;
                }
                int before = i > 0 ? resolved[i - 1] : paragraph;
                int after = end < n ? dir[end] : paragraph;
                for (int k = i; k < end; k++)
                {
                    resolved[k] = before == after ? before : paragraph;
                }
                i = end - 1;
            }
            var runs = new List<string>();
            for (int i = 0; i < n;)
            {
                int end = i;
                while (end < n && resolved[end] == resolved[i])
                {
                    end++;
                }
                runs.Add(resolved[i] == 1 ? Reverse(line, i, end) : line.Substring(i, end - i));
                i = end;
            }
            if (paragraph == 1)
            {
                runs.Reverse();
            }
            return string.Concat(runs);
        }

        // Reverses a right-to-left run, keeping each mark after its letter and mirroring brackets.
        private static string Reverse(string line, int start, int end)
        {
            var sb = new StringBuilder();
            for (int k = end - 1; k >= start;)
            {
                int s = k;
                while (s > start && IsMark(line[s]))
                {
                    s--;
                }
                for (int m = s; m <= k; m++)
                {
                    int mirror = Mirrored.IndexOf(line[m]);
                    sb.Append(mirror < 0 ? line[m] : Mirrored[mirror ^ 1]);
                }
                k = s - 1;
            }
            return sb.ToString();
        }
    }
}
