using System.IO;

namespace Obmevia.War3Share
{
    public static class BinaryHelper
    {
        /// <summary>
        /// Reads a zero-terminated UTF-8 string; the terminator is consumed.
        /// </summary>
        public static string ReadSZString(BinaryReader reader)
        {
            string value;
            W3gParser.ParserUtility.ReadString(reader, out value);
            return value;
        }

        /// <summary>
        /// The rest of the stream from its position.
        /// </summary>
        public static byte[] ReadToEnd(Stream stream)
        {
            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
