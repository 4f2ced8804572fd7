/*
 * Decodes a BLP image into a System.Drawing image from raw bytes, a stream, or the
 * "war3mapMap.blp" entry of an MPQ archive. FromBlp, FromMap and FromMapMpq all end in FromStream.
 * FromStream reads a fixed header with mipmap tables, then puts a JPEG header in front of the
 * first mipmap's bytes and lets Image decode the joined buffer. Offsets and sizes that fall
 * outside the data raise InvalidDataException.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Obmevia.War3Share.Components.W3xParser.W3xParser
{
    public class BlpImageHandler
    {
        /// <summary>
        /// The header holds exactly this many mipmap offsets followed by this many sizes, so 7 ints
        /// plus 2 × 16 ints make 156 bytes before the JPEG header size.
        /// </summary>
        private const int MaxMipmapNumber = 16;

        public static Image FromBlp(byte[] blpData)
        {
            return FromStream(new MemoryStream(blpData));
        }
        /// <summary>
        /// The archive wraps the whole map byte array in memory.
        /// </summary>
        public static Image FromMap(byte[] mapData)
        {
            MpqReader.MpqArchive archive = new MpqReader.MpqArchive(new MemoryStream(mapData));
            return FromMapMpq(archive);
        }
        public static Image FromMapMpq(MpqReader.MpqArchive mpq)
        {
            // A map without this entry gives null rather than an exception.
            if (mpq.FileExists("war3mapMap.blp"))
            {
                return BlpImageHandler.FromStream(mpq.OpenFile("war3mapMap.blp"));
            }
            else
            {
                return null;
            }
        }
        public static Image FromStream(Stream stream)
        {
            using (BinaryReader r = new BinaryReader(stream))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    int i;
                    int compressionType;
                    int height;
                    int width;
                    int unknown1;
                    int unknown2;
                    int unknown3;

                    i = r.ReadInt32();
                    compressionType = r.ReadInt32();
                    unknown1 = r.ReadInt32();
                    width = r.ReadInt32();
                    height = r.ReadInt32();

                    unknown2 = r.ReadInt32();
                    unknown3 = r.ReadInt32();
                    int[] mipmapOffsets = new int[MaxMipmapNumber];
                    int[] mipmapSizes = new int[MaxMipmapNumber];
                    for (i = 0; i < MaxMipmapNumber; i++)
                        mipmapOffsets[i] = r.ReadInt32();
                    for (i = 0; i < MaxMipmapNumber; i++)
                    {
                        mipmapSizes[i] = r.ReadInt32();
                    }

                    // Only compression type 0 is decoded here; any other type gives null.
                    if (compressionType == 0)
                    {
                        // Zero padding may sit between this size field and the header bytes.
                        int jpgHeaderSize = r.ReadInt32();
                        // The loop stops on the first nonzero byte, and the next line steps back
                        // so that byte starts the header; bytes 00 00 FF leave the position at FF.
                        do { } while (r.ReadByte() == 0);
                        r.BaseStream.Position -= 1;
                        byte[] jpgHeader = ReadBlock(r, jpgHeaderSize);
                        ms.Write(jpgHeader, 0, jpgHeader.Length);
                        // Only mipmap 0, the full-size level, is used, and its offset is checked
                        // before seeking because it comes straight from the file.
                        if (mipmapOffsets[0] < 0 || mipmapOffsets[0] > r.BaseStream.Length)
                            throw new InvalidDataException("BLP mipmap offset lies outside the data.");
                        r.BaseStream.Position = mipmapOffsets[0];
                        byte[] imageData = ReadBlock(r, mipmapSizes[0]);
                        ms.Write(imageData, 0, imageData.Length);
                    }
                    else
                    {
                        return null;
                    }

                    // The image keeps reading its stream, so it gets a copy that is not disposed here.
                    return Image.FromStream(new MemoryStream(ms.ToArray()), true, true);
                }
            }
        }

        /// <summary>
        /// Refuses negative counts and counts past the end, so a truncated file throws instead of
        /// yielding a short array; with length 1000, position 900 and count 200, 200 &gt; 100
        /// throws.
        /// </summary>
        private static byte[] ReadBlock(BinaryReader r, int count)
        {
            if (count < 0 || count > r.BaseStream.Length - r.BaseStream.Position)
                throw new InvalidDataException("BLP block size exceeds the remaining data.");
            return r.ReadBytes(count);
        }
    }
}
