// SKELETON: replaced by the real checksum (issue 3).
using System;
namespace Obmevia.War3Share.W3xParser
{
    public class MapHashGenerator
    {
        public MapHashGenerator(byte[] mapData) { throw new NotImplementedException(); }
        public long GetChecksum(int version) { throw new NotImplementedException(); }
    }
    public static class MapHashVersion
    {
        public static int[] GetVersions() { throw new NotImplementedException(); }
        public static int GetStorageVersion(int replayVersion) { throw new NotImplementedException(); }
    }
}
