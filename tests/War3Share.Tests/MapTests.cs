/*
 * Checks the map parser against fixture files in the test output's Data folder. It covers metadata
 * from archives compressed three ways, which version a hash is stored under, rejection of damaged
 * or foreign data, and minimap decoding. The expected hash is recomputed on its own from the
 * extracted files under Data/map.
 */
using System;
using System.Drawing;
using System.IO;
using MpqReader;
using Obmevia.War3Share.W3xParser;
using Xunit;

namespace War3Share.Tests
{
    public class MapTests
    {
        [Theory]
        [InlineData("zlib.w3x")]
        [InlineData("pkware.w3x")]
        [InlineData("bzip2.w3x")]
        public void MapLoadsFromArchive(string file)
        {
            Map map = Map.Parse(DataPath(file));

            Assert.Equal("Test Map", map.Name);
            Assert.Equal("Tester", map.Author);
            Assert.Equal("Two lines\r\nof text", map.Description);
            Assert.Equal("1v1", map.PlayersRecommended);
            Assert.Equal(3, map.Version);
            Assert.Equal(6031, map.EditorVersion);
            // Size is the whole file length, and GetData returns that many bytes.
            Assert.Equal(new FileInfo(DataPath(file)).Length, map.Size);
            Assert.Equal(map.Size, map.GetData().Length);
            Assert.Equal(new Size(16, 8), map.MiniImage.Size);
            Assert.Equal(ExpectedChecksum(), map.GetHash(18));
        }

        [Fact]
        public void HashIsStoredUnderGreatestListedVersionNotAbove()
        {
            Map map = new Map(File.ReadAllBytes(DataPath("zlib.w3x")));

            // A version maps to the greatest listed version not above it: 21 goes to 18 and 17
            // stays 17. Below every listed version, such as 14, gives -1, and GetHash returns -1
            // as well.
            Assert.Equal(17, MapHashVersion.GetStorageVersion(17));
            Assert.Equal(18, MapHashVersion.GetStorageVersion(21));
            Assert.Equal(-1, MapHashVersion.GetStorageVersion(14));
            Assert.Equal(map.GetHash(18), map.GetHash(21));
            Assert.Equal(-1, map.GetHash(14));
        }

        [Fact]
        public void DamagedOrForeignDataIsRejected()
        {
            // A strings file is not an archive, so Parse returns null rather than throwing.
            Assert.Null(Map.Parse(DataPath(@"map/war3map.wts")));

            byte[] data = File.ReadAllBytes(DataPath("bzip2.w3x"));
            MpqArchive mpq = new MpqArchive(new MemoryStream(data));
            Assert.False(mpq.FileExists("war3map.w3u"));
            Assert.Throws<MpqParserException>(() => mpq.OpenFile("war3map.w3u"));
            // Cutting off the last 100 bytes makes the constructor throw.
            Assert.Throws<MpqParserException>(() => new MpqArchive(new MemoryStream(data, 0, data.Length - 100)));

            // Turns each bzip2 mask byte (before the "BZh" signature) into Huffman, which is not read.
            for (int i = 0; i + 3 < data.Length; i++)
            {
                if (data[i] == 0x10 && data[i + 1] == 'B' && data[i + 2] == 'Z' && data[i + 3] == 'h')
                {
                    data[i] = 0x01;
                }
            }
            Assert.Throws<MpqParserException>(() => new MpqArchive(new MemoryStream(data)).OpenFile("war3map.j"));
        }

        [Fact]
        public void MinimapOfAnotherFormatOrWithDamagedImageDataIsNull()
        {
            byte[] blp = File.ReadAllBytes(DataPath("map/war3mapMap.blp"));
            // Every byte from 160 on is set to 1, so the image data is damaged and FromBlp returns
            // null.
            for (int i = 160; i < blp.Length; i++)
                blp[i] = 1;
            Assert.Null(BlpImageHandler.FromBlp(blp));
            // Changing byte 4 gives another format, which the handler in the other namespace also
            // rejects with null.
            blp[4] = 1;
            Assert.Null(Obmevia.War3Share.Components.W3xParser.W3xParser.BlpImageHandler.FromBlp(blp));
        }

        private static string DataPath(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", name);
        }

        // The map carries Scripts\common.j but no blizzard.j; of the data files only war3map.w3e.
        private static long ExpectedChecksum()
        {
            // Folds the files in a fixed order: common.j, then a constant, then war3map.j and
            // war3map.w3e. Each step is XOR then rotate left by 3.
            uint value = Rotate(Rotate(Xoro(@"map/Scripts/common.j"), 3) ^ 0x03F1379E, 3);
            value = Rotate(value ^ Xoro("map/war3map.j"), 3);
            return Rotate(value ^ Xoro("map/war3map.w3e"), 3);
        }

        private static uint Xoro(string file)
        {
            byte[] data = File.ReadAllBytes(DataPath(file));
            uint value = 0;
            // Reads little-endian 4-byte words while at least 4 bytes remain, then single bytes. A
            // 6-byte file gives one word step and two byte steps.
            for (int i = 0; i < data.Length;)
            {
                if (data.Length - i >= 4)
                {
                    value = Rotate(value ^ BitConverter.ToUInt32(data, i), 3);
                    i += 4;
                }
                else
                {
                    value = Rotate(value ^ data[i++], 3);
                }
            }
            return value;
        }

        private static uint Rotate(uint value, int bits)
        {
            // Rotates left, so bits must be 1 to 31. Example: 0x80000001 rotated by 3 gives
            // 0x0000000C.
            return value << bits | value >> (32 - bits);
        }
    }
}
