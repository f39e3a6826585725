/*
 * Turns a module text file into a queue of whitespace-separated words and reads them back as
 * strings, integers or doubles. The constructor picks a decoding from the leading byte-order mark,
 * falling back to code page 1252. It then splits the text into words with newline markers
 * attached, and ReadWord consumes them in order. Output goes through GetStreamWriter, which always
 * writes code page 1252.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TorreNex.Processor.Modules.Helpers
{
    public sealed class ModuleFile
    {
        private readonly Queue<string> _words;

        static ModuleFile()
        {
            // .NET serves code page 1252 only once the code-pages provider is registered.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static StreamWriter GetStreamWriter(string outputPath)
        {
            return new StreamWriter(outputPath, false, Encoding.GetEncoding(1252));
        }

        private static Encoding GetEncoding(IList<byte> bom)
        {
            // Later bytes are read only when the earlier ones match; empty data is read as code page
            // 1252.
            if (bom.Count == 0) return Encoding.GetEncoding(1252);
            if (bom[0] == 43 && bom[1] == 47 && bom[2] == 118) return Encoding.UTF7;
            if (bom[0] == 239 && bom[1] == 187 && bom[2] == 191) return Encoding.UTF8;
            if (bom[0] == 255 && bom[1] == 254) return Encoding.Unicode;
            if (bom[0] == 254 && bom[1] == 255) return Encoding.BigEndianUnicode;
            if (bom[0] == 0 && bom[1] == 0 && bom[2] == 254 && bom[3] == 255) return new UTF32Encoding(true, true);
            return Encoding.GetEncoding(1252);
        }

        public ModuleFile(byte[] data)
        {
            var encoding = GetEncoding(data);
            // GetChars decodes the mark as well, giving U+FEFF (65279) as the first char, which is
            // why InitFromChars treats 65279 as a separator.
            _words = new Queue<string>(InitFromChars(encoding.GetChars(data)));
        }

        private static IEnumerable<string> InitFromChars(char[] data)
        {
            // Each pair holds a word's end index and length; newLineIndexes holds, for each line
            // break, the index of the last word completed before it.
            var endPositions = new List<KeyValuePair<int, int>>();
            var newLineIndexes = new List<int>();
            var currentWordStart = 0;
            var currentIndex = 0;
            foreach (var c in data)
            {
                if (!(char.IsWhiteSpace(c) || c == 65279))
                {
                    currentIndex++;
                    continue;
                }
                if (currentIndex - currentWordStart > 0)
                {
                    endPositions.Add(new KeyValuePair<int, int>(currentIndex, currentIndex - currentWordStart));
                }
                if (c == '\n' && endPositions.Count > 0)
                {
                    newLineIndexes.Add(endPositions.Count - 1);
                }
                currentWordStart = ++currentIndex;
            }
            if (currentIndex - currentWordStart > 0)
            {
                endPositions.Add(new KeyValuePair<int, int>(currentIndex, currentIndex - currentWordStart));
                newLineIndexes.Add(endPositions.Count - 1);
            }

            var returnItems = new string[endPositions.Count];
            var indexToSet = 0;
            foreach (var endPosition in endPositions)
            {
                returnItems[indexToSet++] = new string(data, endPosition.Key - endPosition.Value, endPosition.Value);
            }
            // Example: "ab c\nd" gives the words "ab", "c" and "d"; the break follows "c" and the
            // end of text follows "d", so the result is "ab", "c\n", "d\n". Blank lines in a row
            // append several "\n" to one word.
            foreach (var newLineIndex in newLineIndexes)
            {
                returnItems[newLineIndex] += "\n";
            }
            return returnItems;
        }

        public string ReadWord()
        {
            string word;
            do
            {
                if (_words.Count == 0) return null;
                word = _words.Dequeue();
            } while (word == "\n");
            // Trim strips the attached newline markers; once the queue is empty the result is
            // null.
            return word.Trim();
        }

        public string[] ReadWords(int count)
        {
            // Past the end of input the array is padded with nulls rather than shortened.
            return (from x in Enumerable.Range(0, count) select ReadWord()).ToArray();
        }

        public static long ParseInt64(string w)
        {
            try
            {
                return long.Parse(w, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                // Any overflow, positive or negative, maps to long.MaxValue; other failures,
                // including a null word at end of input, still throw.
                return long.MaxValue;
            }
        }

        public long ReadInt64()
        {
            return ParseInt64(ReadWord());
        }

        public static double ParseDouble(string w)
        {
            try
            {
                var value = double.Parse(w, CultureInfo.InvariantCulture);
                // Returns negative zero for a zero value written with a leading minus sign.
                if (value.Equals(0) && w.StartsWith("-", StringComparison.Ordinal)) return -0.0;
                return value;
            }
            catch (OverflowException)
            {
                // Out-of-range values of either sign become double.MaxValue.
                return double.MaxValue;
            }
        }

        public double ReadDouble()
        {
            return ParseDouble(ReadWord());
        }
    }
}
