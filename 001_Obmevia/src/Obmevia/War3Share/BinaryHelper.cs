using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Obmevia.War3Share
{
    public static class BinaryHelper
    {
        /// <summary>
        /// Reads a zero-terminated UTF-8 string; the terminator is consumed.
        /// </summary>
        public static string ReadSZString(BinaryReader reader)
        {
            var bytes = new List<byte>();
            for (byte current = reader.ReadByte(); current != 0; current = reader.ReadByte())
            {
                bytes.Add(current);
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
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
