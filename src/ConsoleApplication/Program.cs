using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ConsoleApplication
{
    /// <summary>
    /// Letter helpers: the circle's shuffle and the editor's sub-word list.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// The word's letters in a new random order; it differs from the word whenever the word has
        /// two different letters.
        /// </summary>
        public string RandomStringMain(string word)
        {
            var letters = word.ToCharArray();
            var shuffled = word;
            while (shuffled == word && letters.Distinct().Count() > 1)
            {
                for (var i = letters.Length - 1; i > 0; i--)
                {
                    var j = UnityEngine.Random.Range(0, i + 1);
                    var letter = letters[i];
                    letters[i] = letters[j];
                    letters[j] = letter;
                }

                shuffled = new string(letters);
            }

            return shuffled;
        }

        /// <summary>
        /// Every distinct arrangement of length letters taken from the word (each letter used as
        /// often as the word has it), one a line. It stops after maxWords arrangements or after
        /// maxTries arrangements built, duplicates included.
        /// </summary>
        public string MainWord(string word, int length, int maxWords, int maxTries)
        {
            var found = new HashSet<string>();
            var text = new StringBuilder();
            var tries = 0;
            var used = new bool[word.Length];
            var current = new StringBuilder();
            Build(word, length, maxWords, maxTries, used, current, found, text, ref tries);
            return text.ToString();
        }

        private void Build(string word, int length, int maxWords, int maxTries, bool[] used, StringBuilder current,
            HashSet<string> found, StringBuilder text, ref int tries)
        {
            if (current.Length == length)
            {
                tries++;
                if (found.Add(current.ToString()))
                {
                    text.Append(current).Append('\n');
                }

                return;
            }

            for (var i = 0; i < word.Length && found.Count < maxWords && tries < maxTries; i++)
            {
                if (used[i])
                {
                    continue;
                }

                used[i] = true;
                current.Append(word[i]);
                Build(word, length, maxWords, maxTries, used, current, found, text, ref tries);
                current.Length--;
                used[i] = false;
            }
        }
    }
}
