/*
 * Declares an internal enumeration naming two compression kinds, binary and ASCII.
 */
namespace MpqReader
{
    internal enum CompressionType
    {
        Binary,
        Ascii
    }
}
