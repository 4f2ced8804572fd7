/*
 * Parses trigger string text made of "STRING n { body }" blocks into a number-to-text map.
 * GetString resolves references of the form "TRIGSTR_n" through that map. Input that is not a
 * reference, or whose number is missing, comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Obmevia.War3Share.W3xParser
{
    public class TriggerStrings
    {
        private readonly Dictionary<int, string> dict;

        private static readonly Regex tsRegex;
        private static readonly Regex wtsParseRegex;

        static TriggerStrings()
        {
            tsRegex = new Regex(@"^TRIGSTR_(?'No'\d+)$");
            // Requires CRLF line endings. For example "STRING 3\r\n{\r\nHi\r\n}\r\n" maps 3 to
            // "Hi". Singleline lets the lazy body span lines up to the first "\r\n}\r\n".
            wtsParseRegex = new Regex(@"^STRING (?'No'\d+)\r$\n^{\r$\n(?'Body'.*?)\r$\n^}\r$\n", RegexOptions.Multiline | RegexOptions.Singleline);
        }

        public TriggerStrings()
        {
            this.dict = new Dictionary<int, string>();
        }

        public static TriggerStrings Parse(Stream stream)
        {
            // Decodes with Encoding.Default and disposes the given stream.
            using (StreamReader stringReader = new StreamReader(stream, Encoding.Default))
            {
                return Parse(stringReader.ReadToEnd());
            }
        }

        public static TriggerStrings Parse(string s)
        {
            var retval = new TriggerStrings();

            for (var m = wtsParseRegex.Match(s); m.Success; m = m.NextMatch())
            {
                var no = int.Parse(m.Groups["No"].Value);
                var str = m.Groups["Body"].Value;

                // A repeated number keeps the body of the later block.
                if (retval.dict.ContainsKey(no))
                {
                    retval.dict[no] = str;
                }
                else
                {
                    retval.dict.Add(no, str);
                }
            }

            return retval;
        }

        public static bool IsTriggerString(string s)
        {
            return tsRegex.IsMatch(s);
        }

        /// <summary>
        /// "TRIGSTR_007" looks up number 7, because int.Parse ignores the leading zeros. An unknown
        /// number is caught and the input comes back unchanged.
        /// </summary>
        public String GetString(string s)
        {
            try
            {
                var m = tsRegex.Match(s);
                if (m.Success)
                {
                    var no = int.Parse(m.Groups["No"].Value);
                    return this.dict[no];
                }
            }
            catch (KeyNotFoundException)
            {
                return s;
            }
            return s;
        }
    }
}
