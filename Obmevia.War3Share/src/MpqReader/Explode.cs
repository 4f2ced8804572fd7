/*
 * Decodes a PKWare DCL implode stream bit by bit. A two-byte header gives the literal mode and the
 * dictionary size. After it, each flag bit picks either a literal byte or a length/distance copy
 * from the output so far, until the end-of-stream length appears. The three Huffman tables are
 * built once and shared by all calls, and BitReader supplies bits least significant first.
 */
using System.Collections.Generic;

namespace MpqReader
{
    /// <summary>
    /// Decompresses PKWare Data Compression Library (implode) data.
    /// </summary>
    internal static class Explode
    {
        /// <summary>
        /// The largest length the tables can give, base 264 plus 8 extra bits of 255; it marks the
        /// end rather than a copy.
        /// </summary>
        private const int EndOfStream = 519;

        // Code lengths in compact form: high nibble is the repeat count less one, low nibble the
        // length.
        private static readonly Huffman literals = new Huffman(new byte[] {
            11, 124, 8, 7, 28, 7, 188, 13, 76, 4, 10, 8, 12, 10, 12, 10, 8, 23, 8,
            9, 7, 6, 7, 8, 7, 6, 55, 8, 23, 24, 12, 11, 7, 9, 11, 12, 6, 7, 22, 5,
            7, 24, 6, 11, 9, 6, 7, 22, 7, 11, 38, 7, 9, 8, 25, 11, 8, 11, 9, 12,
            8, 12, 5, 38, 5, 38, 5, 11, 7, 5, 6, 21, 6, 10, 53, 8, 7, 24, 10, 27,
            44, 253, 253, 253, 252, 252, 252, 13, 12, 45, 12, 45, 12, 61, 12, 45,
            44, 173 });
        private static readonly Huffman lengths = new Huffman(new byte[] { 2, 35, 36, 53, 38, 23 });
        private static readonly Huffman distances = new Huffman(new byte[] { 2, 20, 53, 230, 247, 151, 248 });
        /// <summary>
        /// Indexed by length symbol: symbol 9 gives base 12 plus 2 extra bits, so lengths 12 to 15.
        /// </summary>
        private static readonly int[] lengthBase = { 3, 2, 4, 5, 6, 7, 8, 9, 10, 12, 16, 24, 40, 72, 136, 264 };
        private static readonly int[] lengthExtra = { 0, 0, 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8 };

        /// <exception cref="MpqParserException">The data is damaged.</exception>
        public static byte[] Decompress(byte[] data)
        {
            BitReader reader = new BitReader(data);
            int type = reader.Bits(8);
            int dictionaryBits = reader.Bits(8);
            // The second byte is the number of low distance bits for copies longer than 2; other
            // values count as damage.
            if (type > (int)CompressionType.Ascii || dictionaryBits < 4 || dictionaryBits > 6)
            {
                throw new MpqParserException("Damaged PKWare data.");
            }

            List<byte> output = new List<byte>();
            while (true)
            {
                if (reader.Bits(1) == 0)
                {
                    // In Ascii mode literals are Huffman coded; otherwise the next 8 bits are the
                    // byte.
                    output.Add((byte)((CompressionType)type == CompressionType.Ascii ? literals.Decode(reader) : reader.Bits(8)));
                    continue;
                }
                int symbol = lengths.Decode(reader);
                int length = lengthBase[symbol] + reader.Bits(lengthExtra[symbol]);
                if (length == EndOfStream)
                {
                    return output.ToArray();
                }
                // Copies of length 2 take only 2 low distance bits. With 6 dictionary bits,
                // distance symbol 3 and low bits 5 give (3 << 6) + 5 + 1 = 198 bytes back.
                int extraBits = length == 2 ? 2 : dictionaryBits;
                int distance = (distances.Decode(reader) << extraBits) + reader.Bits(extraBits) + 1;
                if (distance > output.Count)
                {
                    throw new MpqParserException("Damaged PKWare data.");
                }
                // Bytes are copied one at a time so that an overlapping copy repeats recent
                // output; distance 1 with length 4 writes the last byte four more times.
                for (int i = 0; i < length; i++)
                {
                    output.Add(output[output.Count - distance]);
                }
            }
        }

        /// <summary>
        /// Holds count unread bits in buffer, lowest first, and refills one byte at a time.
        /// </summary>
        private class BitReader
        {
            private readonly byte[] data;
            private int position;
            private int buffer;
            private int count;

            public BitReader(byte[] data)
            {
                this.data = data;
            }

            /// <summary>
            /// Reads n bits, least significant first.
            /// </summary>
            public int Bits(int n)
            {
                // Bits(0) returns 0 without reading, which covers symbols with no extra bits.
                // Running out of data throws.
                while (this.count < n)
                {
                    if (this.position >= this.data.Length)
                    {
                        throw new MpqParserException("Damaged PKWare data.");
                    }
                    // Each new byte goes above the bits that are still unread.
                    this.buffer |= this.data[this.position++] << this.count;
                    this.count += 8;
                }
                int value = this.buffer & ((1 << n) - 1);
                this.buffer >>= n;
                this.count -= n;
                return value;
            }
        }

        /// <summary>
        /// A canonical Huffman code whose codes are stored bit-inverted.
        /// </summary>
        private class Huffman
        {
            private const int MaxBits = 13;
            private readonly int[] counts = new int[MaxBits + 1];
            private readonly List<int> symbols = new List<int>();

            /// <summary>
            /// Expands the compact lengths, then lists symbols by code length and, within one
            /// length, by symbol number, which is the canonical code order. A byte 0x45 would add
            /// five symbols of length 5. Symbols of length 0 get no code.
            /// </summary>
            public Huffman(byte[] compact)
            {
                List<int> codeLengths = new List<int>();
                foreach (byte b in compact)
                {
                    for (int i = (b >> 4) + 1; i > 0; i--)
                    {
                        codeLengths.Add(b & 15);
                    }
                }
                for (int length = 1; length <= MaxBits; length++)
                {
                    for (int symbol = 0; symbol < codeLengths.Count; symbol++)
                    {
                        if (codeLengths[symbol] == length)
                        {
                            this.counts[length]++;
                            this.symbols.Add(symbol);
                        }
                    }
                }
            }

            public int Decode(BitReader reader)
            {
                int code = 0;
                int first = 0;
                int index = 0;
                for (int length = 1; length <= MaxBits; length++)
                {
                    // Codes are stored inverted, so each bit is flipped as it joins the code.
                    code |= reader.Bits(1) ^ 1;
                    // first is the lowest code of this length, and index counts the symbols of all
                    // shorter lengths. A code below first + counts[length] belongs to this length.
                    if (code - first < this.counts[length])
                    {
                        return this.symbols[index + code - first];
                    }
                    index += this.counts[length];
                    first = (first + this.counts[length]) << 1;
                    code <<= 1;
                }
                // No code is longer than 13 bits, so getting here means the data is damaged.
                throw new MpqParserException("Damaged PKWare data.");
            }
        }
    }
}
