/*
 * Finds the MPQ header by probing every 512 bytes, then reads and decrypts the hash and block
 * tables once in the constructor. OpenFile looks a name up through the hash table to its block
 * entry and reads the stored bytes. It then rebuilds the file: decrypting when flagged, splitting
 * into sectors unless stored as one unit, and decompressing each piece. All reads share one
 * BinaryReader, so each call moves the stream's position.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;

namespace MpqReader
{
    /// <summary>
    /// Reads an MPQ archive (format version 0) as Warcraft III maps hold it: the MPQ header lies at
    /// a 512-byte boundary, after the map's own header.
    /// </summary>
    public class MpqArchive
    {
        /// <summary>
        /// Compared with the first 32-bit value at each 512-byte step.
        /// </summary>
        private const uint MpqSignature = 0x1A51504D;
        private const uint FlagImplode = 0x100;
        private const uint FlagCompress = 0x200;
        private const uint FlagEncrypted = 0x10000;
        private const uint FlagFixKey = 0x20000;
        private const uint FlagSingleUnit = 0x1000000;
        private const uint FlagExists = 0x80000000;

        /// <summary>
        /// Built once and shared by hashing and decryption for all archives.
        /// </summary>
        private static readonly uint[] cryptTable = BuildCryptTable();

        private readonly BinaryReader reader;
        private readonly long headerOffset;
        private readonly int sectorSize;
        private readonly uint[] hashTable;
        private readonly uint[] blockTable;

        public MpqArchive(Stream stream)
        {
            this.reader = new BinaryReader(stream);

            this.headerOffset = -1;
            // pos + 32 keeps the 32-byte header inside the stream; a 1000-byte stream is checked
            // only at 0 and 512.
            for (long pos = 0; pos + 32 <= stream.Length; pos += 512)
            {
                stream.Position = pos;
                if (this.reader.ReadUInt32() == MpqSignature)
                {
                    this.headerOffset = pos;
                    break;
                }
            }
            if (this.headerOffset < 0)
            {
                throw new MpqParserException("MPQ header not found.");
            }

            // Header size, archive size and format version are not needed.
            this.reader.ReadBytes(10);
            // The stored value is a shift: 3 gives 4096-byte sectors.
            this.sectorSize = 512 << this.reader.ReadUInt16();
            // Table positions are relative to the header, so ReadTable adds headerOffset.
            uint hashTablePos = this.reader.ReadUInt32();
            uint blockTablePos = this.reader.ReadUInt32();
            uint hashTableCount = this.reader.ReadUInt32();
            uint blockTableCount = this.reader.ReadUInt32();

            // Both tables are encrypted with the hash of a fixed name as key.
            this.hashTable = ReadTable(hashTablePos, hashTableCount, HashString("(hash table)", 3));
            this.blockTable = ReadTable(blockTablePos, blockTableCount, HashString("(block table)", 3));
        }

        public bool FileExists(string name)
        {
            return FindBlock(name) >= 0;
        }

        /// <exception cref="MpqParserException">The file is missing or cannot be read.</exception>
        public MpqStream OpenFile(string name)
        {
            int block = FindBlock(name);
            if (block < 0)
            {
                throw new MpqParserException("File not found in archive: " + name);
            }
            try
            {
                return new MpqStream(ReadFile(name, block));
            }
            catch (Exception ex) when (!(ex is MpqParserException))
            {
                throw new MpqParserException("Damaged file in archive: " + name, ex);
            }
        }

        private uint[] ReadTable(uint pos, uint entries, uint key)
        {
            // Each entry is 16 bytes, four uints. Multiplying by 16L gives a long, so a huge count
            // reaches the range check instead of wrapping.
            byte[] bytes = ReadBytes(this.headerOffset + pos, entries * 16L);
            Decrypt(bytes, key);
            uint[] table = new uint[entries * 4];
            Buffer.BlockCopy(bytes, 0, table, 0, bytes.Length);
            return table;
        }

        /// <summary>
        /// All reads of stored data pass this bounds check, which turns a bad position or size into
        /// an MpqParserException.
        /// </summary>
        private byte[] ReadBytes(long pos, long count)
        {
            if (pos < 0 || count < 0 || pos + count > this.reader.BaseStream.Length)
            {
                throw new MpqParserException("The archive is damaged.");
            }
            this.reader.BaseStream.Position = pos;
            return this.reader.ReadBytes((int)count);
        }

        /// <summary>
        /// Returns a block index, or -1. Probing starts at the type-0 hash modulo the table size
        /// and walks forward, wrapping around, over at most every entry. An entry matches when both
        /// check hashes agree. With 16 entries, a hash of 37 starts at entry 5.
        /// </summary>
        private int FindBlock(string name)
        {
            uint count = (uint)this.hashTable.Length / 4;
            if (count == 0)
            {
                return -1;
            }
            uint nameA = HashString(name, 1);
            uint nameB = HashString(name, 2);
            uint index = HashString(name, 0) % count;
            for (uint n = 0; n < count; n++, index = (index + 1) % count)
            {
                uint block = this.hashTable[index * 4 + 3];
                // 0xFFFFFFFF ends the search; 0xFFFFFFFE is passed over below and probing goes on.
                if (block == 0xFFFFFFFF)
                {
                    break;
                }
                if (this.hashTable[index * 4] == nameA && this.hashTable[index * 4 + 1] == nameB && block != 0xFFFFFFFE)
                {
                    // A matched entry must point inside the block table at a block with the exists
                    // flag, or the archive counts as damaged.
                    if (block >= this.blockTable.Length / 4 || (this.blockTable[block * 4 + 3] & FlagExists) == 0)
                    {
                        throw new MpqParserException("The archive is damaged.");
                    }
                    return (int)block;
                }
            }
            return -1;
        }

        private byte[] ReadFile(string name, int block)
        {
            // A block entry holds the file position, the stored size, the real size and the flags.
            uint filePos = this.blockTable[block * 4];
            uint packedSize = this.blockTable[block * 4 + 1];
            int fileSize = (int)this.blockTable[block * 4 + 2];
            uint flags = this.blockTable[block * 4 + 3];

            byte[] raw = ReadBytes(this.headerOffset + filePos, packedSize);
            bool encrypted = (flags & FlagEncrypted) != 0;
            uint key = 0;
            if (encrypted)
            {
                // The key hashes only the name after the last backslash; with FixKey it also
                // depends on the file's position and size.
                key = HashString(name.Substring(name.LastIndexOf('\\') + 1), 3);
                if ((flags & FlagFixKey) != 0)
                {
                    key = (key + filePos) ^ (uint)fileSize;
                }
            }

            // A single-unit file is one piece, decrypted and decompressed whole.
            if ((flags & FlagSingleUnit) != 0)
            {
                if (encrypted)
                {
                    Decrypt(raw, key);
                }
                return Decompress(raw, fileSize, flags);
            }

            // Rounds up: 10000 bytes in 4096-byte sectors make 3 sectors.
            int sectors = (fileSize + this.sectorSize - 1) / this.sectorSize;
            bool packed = (flags & (FlagCompress | FlagImplode)) != 0;
            uint[] offsets = new uint[sectors + 1];
            // Packed files start with sectors + 1 offsets from the file start, encrypted with key
            // - 1; the last offset ends the last sector.
            if (packed)
            {
                byte[] table = new byte[offsets.Length * 4];
                // Stored bytes shorter than the table throw here, and OpenFile wraps that as a
                // damaged-file error.
                Array.Copy(raw, table, table.Length);
                if (encrypted)
                {
                    Decrypt(table, key - 1);
                }
                Buffer.BlockCopy(table, 0, offsets, 0, table.Length);
            }
            else
            {
                // Unpacked sectors lie back to back; for 10000 bytes the offsets are 0, 4096, 8192
                // and 10000.
                for (int i = 0; i <= sectors; i++)
                {
                    offsets[i] = (uint)Math.Min(i * this.sectorSize, fileSize);
                }
            }

            using (MemoryStream output = new MemoryStream(fileSize))
            {
                for (int i = 0; i < sectors; i++)
                {
                    // Offsets must not go backwards or past the stored bytes.
                    if (offsets[i] > offsets[i + 1] || offsets[i + 1] > raw.Length)
                    {
                        throw new MpqParserException("The archive is damaged.");
                    }
                    byte[] sector = new byte[offsets[i + 1] - offsets[i]];
                    Array.Copy(raw, offsets[i], sector, 0, sector.Length);
                    if (encrypted)
                    {
                        // Each sector's key is the file key plus the sector's index.
                        Decrypt(sector, key + (uint)i);
                    }
                    // Only the last sector is shorter: 10000 bytes give 10000 - 8192 = 1808 for
                    // sector 2.
                    byte[] data = Decompress(sector, Math.Min(this.sectorSize, fileSize - i * this.sectorSize), flags);
                    output.Write(data, 0, data.Length);
                }
                return output.ToArray();
            }
        }

        private static byte[] Decompress(byte[] data, int size, uint flags)
        {
            // A piece whose stored size equals its real size was kept uncompressed, so it is
            // returned as is, whatever the flags say.
            if (data.Length == size)
            {
                return data;
            }
            if ((flags & FlagImplode) != 0)
            {
                // Implode-only data has no method byte and goes straight to Explode.
                data = Explode.Decompress(data);
            }
            else if ((flags & FlagCompress) != 0 && data.Length > 0)
            {
                int mask = data[0];
                // Only bits 0x02, 0x08 and 0x10 are handled; any other bit rejects the data.
                if ((mask & ~0x1A) != 0)
                {
                    throw new MpqParserException("Unknown compression: 0x" + mask.ToString("X2"));
                }
                byte[] packed = new byte[data.Length - 1];
                Array.Copy(data, 1, packed, 0, packed.Length);
                // Applied in the reverse of the order the compressions were made in.
                if ((mask & 0x10) != 0)
                {
                    using (var bzip = new BZip2InputStream(new MemoryStream(packed)))
                    {
                        packed = ReadAll(bzip);
                    }
                }
                if ((mask & 0x08) != 0)
                {
                    packed = Explode.Decompress(packed);
                }
                if ((mask & 0x02) != 0)
                {
                    // The zlib stream's two header bytes come before the deflate data.
                    using (var deflate = new System.IO.Compression.DeflateStream(new MemoryStream(packed, 2, packed.Length - 2), System.IO.Compression.CompressionMode.Decompress))
                    {
                        packed = ReadAll(deflate);
                    }
                }
                data = packed;
            }
            // The result must match the expected size exactly; this also catches a compressed flag
            // on empty data.
            if (data.Length != size)
            {
                throw new MpqParserException("The archive is damaged.");
            }
            return data;
        }

        private static byte[] ReadAll(Stream stream)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        private static uint[] BuildCryptTable()
        {
            // Five groups of 256 words, filled column-wise: each i sets entry i of every group
            // before i + 1. Each word takes two seed steps, the high half first, then the low
            // half.
            uint[] table = new uint[0x500];
            uint seed = 0x00100001;
            for (int i = 0; i < 0x100; i++)
            {
                for (int j = i; j < 0x500; j += 0x100)
                {
                    seed = (seed * 125 + 3) % 0x2AAAAB;
                    uint high = (seed & 0xFFFF) << 16;
                    seed = (seed * 125 + 3) % 0x2AAAAB;
                    table[j] = high | (seed & 0xFFFF);
                }
            }
            return table;
        }

        /// <summary>
        /// The MPQ name hash; type 0 is the hash table index, 1 and 2 the two name checks and 3 the
        /// file key.
        /// </summary>
        private static uint HashString(string name, uint type)
        {
            uint seed1 = 0x7FED7FED;
            uint seed2 = 0xEEEEEEEE;
            // Upper-casing makes the hash case-insensitive. Each char is cut to its low 8 bits
            // before lookup, and type picks which 256-word group is used.
            foreach (char c in name.ToUpperInvariant())
            {
                uint ch = (byte)c;
                seed1 = cryptTable[type * 0x100 + ch] ^ (seed1 + seed2);
                seed2 = ch + seed1 + seed2 + (seed2 << 5) + 3;
            }
            return seed1;
        }

        /// <summary>
        /// Decrypts the whole 32-bit words of the data; trailing bytes stay as they are.
        /// </summary>
        private static void Decrypt(byte[] data, uint key)
        {
            // Decrypts in place with the fifth group of the table. The key and seed both change
            // every word, and the seed takes in the decrypted value, so words must be handled in
            // order from the start of each encrypted piece.
            uint seed = 0xEEEEEEEE;
            for (int i = 0; i + 4 <= data.Length; i += 4)
            {
                seed += cryptTable[0x400 + (key & 0xFF)];
                uint value = BitConverter.ToUInt32(data, i) ^ (key + seed);
                key = ((~key << 21) + 0x11111111) | (key >> 11);
                seed = value + seed + (seed << 5) + 3;
                data[i] = (byte)value;
                data[i + 1] = (byte)(value >> 8);
                data[i + 2] = (byte)(value >> 16);
                data[i + 3] = (byte)(value >> 24);
            }
        }
    }
}
