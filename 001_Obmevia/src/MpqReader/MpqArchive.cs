// SKELETON: replaced by the real reader (issue 3).
using System;
using System.IO;
namespace MpqReader
{
    public class MpqArchive
    {
        public MpqArchive(Stream stream) { throw new NotImplementedException(); }
        public bool FileExists(string name) { throw new NotImplementedException(); }
        public MpqStream OpenFile(string name) { throw new NotImplementedException(); }
    }
    public class MpqStream : MemoryStream
    {
    }
}
