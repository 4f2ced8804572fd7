// SKELETON: replaced by the real parser (issue 4).
using System;
namespace Obmevia.War3Share.W3gParser
{
    public class ReplayParser
    {
        public ReplayParser(string fileName) { throw new NotImplementedException(); }
        public ReplayParser(byte[] data, long hash) { throw new NotImplementedException(); }
        public Replay Parse() { throw new NotImplementedException(); }
        public void FlushCustomData() { throw new NotImplementedException(); }
        public static string GetTempFilePath(long hash) { throw new NotImplementedException(); }
    }
}
