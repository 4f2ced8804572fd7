/*
 * Parsing helpers: two read from a BinaryReader until a zero byte, and the rest take little-endian
 * integers or zero-terminated strings from a byte array at an offset. StringFromUInt turns a
 * four-byte value into a text code.
 */
namespace Obmevia.War3Share.W3gParser
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    internal static class ParserUtility
    {
        internal static string StringFromUInt(uint number)
        {
            // Values outside this range cannot have a letter as the first byte; the bounds are
            // 0x41000000 ('A' then zeros) and 0x7AFFFFFF ('z' then 0xFF), and such values yield null.
            if (number < 0x41000000 || number > 0x7AFFFFFF)
            {
                return null;
            }

            // Bytes are taken most significant first, so 0x41424344 gives "ABCD"; interning
            // returns one shared instance for equal codes.
            var builder = new StringBuilder(4);
            builder.Append((char)(byte)(number >> 24));
            builder.Append((char)(byte)(number >> 16));
            builder.Append((char)(byte)(number >> 8));
            builder.Append((char)(byte)number);
            string str = string.Intern(builder.ToString());
            // Several codes are mapped onto one shared code here; any code not listed is returned
            // unchanged.
            switch (str)
            {
                case "AUfu":
                    return "AUfa";

                case "ANc1":
                case "ANc2":
                case "ANc3":
                    return "ANcs";

                case "ANs1":
                case "ANs2":
                case "ANs3":
                    return "ANsy";

                case "ANg1":
                case "ANg2":
                case "ANg3":
                    return "ANrg";

                case "ANia":
                    return "ANic";

                case "ospm":
                    return "ospw";

                case "otbk":
                    return "ohun";

                case "hrtt":
                    return "hmtt";
            }
            return str;
        }

        internal static int ReadString(BinaryReader reader, out string value)
        {
            var bytes = new List<byte>();
            // The terminating zero is consumed but not stored; BinaryReader throws if the stream
            // ends before it.
            for (byte current = reader.ReadByte(); current != 0; current = reader.ReadByte())
            {
                bytes.Add(current);
            }

            value = Encoding.UTF8.GetString(bytes.ToArray());
            // The count includes the terminator, so "ab" followed by zero returns 3.
            return bytes.Count + 1;
        }

        internal static byte[] GetDecodedBytes(BinaryReader reader)
        {
            var bytes = new List<byte>();
            int index = 0;
            byte mask = 0;
            byte current = reader.ReadByte();
            while (current != 0)
            {
                // Positions 0, 8, 16 and so on hold a mask that is not output. For the seven bytes
                // after a mask, a clear bit at that position means the byte was stored one higher;
                // for example, mask 0x02 followed by 0x05 and 0x07 yields 0x05 and 0x06.
                if ((index % 8) == 0)
                {
                    mask = current;
                }
                else if ((mask & (1 << (index % 8))) == 0)
                {
                    bytes.Add((byte)(current - 1));
                }
                else
                {
                    bytes.Add(current);
                }
                current = reader.ReadByte();
                index++;
            }
            return bytes.ToArray();
        }

        internal static uint GetUInt(byte[] data, int startIndex)
        {
            uint value = data[startIndex];
            value |= ((uint)data[startIndex + 1]) << 8;
            value |= ((uint)data[startIndex + 2]) << 16;
            // Little-endian, so bytes 01 02 03 04 give 0x04030201; four bytes from startIndex must
            // exist.
            return (value | (((uint)data[startIndex + 3]) << 24));
        }

        internal static string GetString(byte[] decoded, int startIndex)
        {
            var bytes = new List<byte>();
            while (decoded[startIndex] != 0)
            {
                bytes.Add(decoded[startIndex]);
                startIndex++;
            }
            // Decodes with Encoding.Default, not UTF-8 as ReadString does; with no zero byte the
            // loop runs past the array end and throws.
            return Encoding.Default.GetString(bytes.ToArray());
        }

        internal static ushort GetUShort(byte[] data, int startIndex)
        {
            ushort value = data[startIndex];
            // Little-endian, so bytes 34 12 give 0x1234.
            return (ushort)(value | (data[startIndex + 1] << 8));
        }
    }
}
