using System.IO;
using MpqReader;

namespace Obmevia.War3Share.W3xParser
{
    /// <summary>
    /// Computes the map checksum Warcraft III writes into a replay's map settings.
    /// </summary>
    public class MapHashGenerator
    {
        private const uint Magic = 0x03F1379E;

        // The map's data files in the order the game checksums them.
        private static readonly string[] files = {
            "war3map.j", @"scripts\war3map.j", "war3map.w3e", "war3map.wpm", "war3map.doo",
            "war3map.w3u", "war3map.w3b", "war3map.w3d", "war3map.w3a", "war3map.w3q" };

        private readonly byte[] mapData;
        private long checksum = -1;

        public MapHashGenerator(byte[] mapData)
        {
            Contract.Assert("mapData != null", mapData != null);
            this.mapData = mapData;
        }

        /// <summary>
        /// The game starts from its own common.j and blizzard.j, which differ between versions. Only
        /// the map's own copies (Scripts\common.j, Scripts\blizzard.j) can be read here, with a
        /// missing one counting as empty, so every version gets the same checksum.
        /// </summary>
        /// <exception cref="MpqParserException"></exception>
        public long GetChecksum(int version)
        {
            if (this.checksum < 0)
            {
                MpqArchive mpq = new MpqArchive(new MemoryStream(this.mapData));
                uint value = XorRotate(ReadFile(mpq, @"Scripts\common.j")) ^ XorRotate(ReadFile(mpq, @"Scripts\blizzard.j"));
                value = RotateLeft(RotateLeft(value, 3) ^ Magic, 3);

                bool foundScript = false;
                foreach (string file in files)
                {
                    // A map holding both scripts is checksummed with war3map.j only.
                    if (foundScript && file == @"scripts\war3map.j")
                    {
                        continue;
                    }
                    byte[] data = ReadFile(mpq, file);
                    if (data.Length > 0)
                    {
                        foundScript |= file == "war3map.j";
                        value = RotateLeft(value ^ XorRotate(data), 3);
                    }
                }
                this.checksum = value;
            }
            return this.checksum;
        }

        private static byte[] ReadFile(MpqArchive mpq, string name)
        {
            if (!mpq.FileExists(name))
            {
                return new byte[0];
            }
            using (MpqStream stream = mpq.OpenFile(name))
            {
                return stream.ToArray();
            }
        }

        private static uint XorRotate(byte[] data)
        {
            uint value = 0;
            int i = 0;
            for (; i + 4 <= data.Length; i += 4)
            {
                value = RotateLeft(value ^ (uint)(data[i] | data[i + 1] << 8 | data[i + 2] << 16 | data[i + 3] << 24), 3);
            }
            for (; i < data.Length; i++)
            {
                value = RotateLeft(value ^ data[i], 3);
            }
            return value;
        }

        private static uint RotateLeft(uint value, int bits)
        {
            return (value << bits) | (value >> (32 - bits));
        }
    }

    /// <summary>
    /// The game versions a map's checksum is stored under. A version lasts until the next listed
    /// one; from 1.18 on maps are stored (and uploaded) under 18.
    /// </summary>
    public static class MapHashVersion
    {
        private static readonly int[] versions = { 15, 16, 17, 18 };

        /// <summary>
        /// The listed versions in ascending order.
        /// </summary>
        public static int[] GetVersions()
        {
            return (int[])versions.Clone();
        }

        /// <summary>
        /// The greatest listed version not above replayVersion, or -1 when there is none.
        /// </summary>
        public static int GetStorageVersion(int replayVersion)
        {
            int result = -1;
            foreach (int version in versions)
            {
                if (version <= replayVersion)
                {
                    result = version;
                }
            }
            return result;
        }
    }
}
