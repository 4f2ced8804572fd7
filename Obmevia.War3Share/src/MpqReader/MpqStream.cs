using System.IO;

namespace MpqReader
{
    /// <summary>
    /// A read-only, seekable stream over one archived file, decrypted and decompressed.
    /// </summary>
    public class MpqStream : MemoryStream
    {
        internal MpqStream(byte[] data)
            : base(data, false)
        {
        }
    }
}
