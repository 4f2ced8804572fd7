/*
 * Every entry point leads to FromStream: FromBlp wraps raw bytes, FromMap opens a map as an MPQ
 * archive, and FromMapMpq reads the archive's war3mapMap.blp entry. FromStream reads the BLP
 * header and rebuilds a JPEG from the shared header and the first mipmap. Bitmap decodes that
 * JPEG, and the red and blue bytes of 24-bit pixels are then swapped. Read and decode failures
 * become null.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using MpqReader;

namespace Obmevia.War3Share.W3xParser
{
    /// <summary>
    /// Builds a System.Drawing image from BLP data. Only format 0 is decoded; other formats and
    /// damaged image data give null.
    /// </summary>
    public class BlpImageHandler
    {
        public static Image FromBlp(byte[] blpData)
        {
            Contract.Assert("blpData != null", blpData != null);

            // A MemoryStream is seekable, which FromStream requires.
            return FromStream(new MemoryStream(blpData));
        }

        public static Image FromMap(byte[] mapData)
        {
            Contract.Assert("mapData != null", mapData != null);

            try
            {
                // Only IOException and UnauthorizedAccessException become null here; other
                // exceptions from the archive propagate.
                MpqArchive mpq = new MpqArchive(new MemoryStream(mapData));
                return FromMapMpq(mpq);
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        public static Image FromMapMpq(MpqArchive mpq)
        {
            Contract.Assert("mpq != null", mpq != null);

            Image retval;
            // A missing entry returns null without opening anything.
            if (mpq.FileExists(@"war3mapMap.blp"))
            {
                try
                {
                    retval = FromStream(mpq.OpenFile(@"war3mapMap.blp"));
                }
                catch (MpqParserException)
                {
                    retval = null;
                }
            }
            else
            {
                return null;
            }
            return retval;
        }

        public static Image FromStream(Stream stream)
        {
            Contract.Assert("", stream != null);
            // Seeking is needed to step back one byte and to jump to the mipmap offset.
            Contract.Assert("stream.CanSeek", stream.CanSeek);

            // The BinaryReader disposes the passed stream when the block ends.
            using (BinaryReader br = new BinaryReader(stream))
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    try
                    {
                        // The header is seven 32-bit little-endian values followed by 16 mipmap
                        // offsets and 16 sizes, 156 bytes in all. For format 0 the JPEG header
                        // length follows them.
                        int magic = br.ReadInt32();
                        int format = br.ReadInt32();
                        int alphaBits = br.ReadInt32();
                        int width = br.ReadInt32();
                        int height = br.ReadInt32();
                        int unknown1 = br.ReadInt32();
                        int unknown2 = br.ReadInt32();
                        int[] mipOffsets = new int[16];
                        int[] mipSizes = new int[16];
                        for (int i = 0; i < 16; i++)
                        {
                            mipOffsets[i] = br.ReadInt32();
                        }
                        for (int i = 0; i < 16; i++)
                        {
                            mipSizes[i] = br.ReadInt32();
                        }

                        switch (format)
                        {
                            case 0: // compressed images
                                int jpgHeaderSize = br.ReadInt32();

                                // Zero bytes are skipped and the position steps back one, so the
                                // JPEG header starts at the first nonzero byte. An all-zero tail
                                // raises EndOfStreamException, an IOException, so the result is
                                // null.
                                while (br.ReadByte() == 0)
                                {
                                    // skip all leading zero(s)
                                }
                                br.BaseStream.Position -= 1;

                                // ms gets the JPEG header bytes, then the first mipmap's bytes,
                                // and Bitmap decodes them as one image.
                                byte[] jpgHeader = br.ReadBytes(jpgHeaderSize);
                                ms.Write(jpgHeader, 0, jpgHeader.Length);

                                // The offset is absolute from the start of the stream. ReadBytes
                                // returns fewer bytes at the end of the data instead of throwing.
                                br.BaseStream.Position = mipOffsets[0];
                                byte[] data = br.ReadBytes(mipSizes[0]);
                                ms.Write(data, 0, data.Length);

                                ms.Position = 0;

                                // The bitmap keeps reading its stream, so it gets a copy that is
                                // not disposed here.
                                Bitmap map = new Bitmap(new MemoryStream(ms.ToArray()), true);
                                // Only 24-bit images have their bytes rearranged; other pixel
                                // formats are returned as decoded.
                                if (map.PixelFormat == PixelFormat.Format24bppRgb)
                                {
                                    Rectangle rect = new Rectangle(0, 0, map.Width, map.Height);
                                    BitmapData bmpData = map.LockBits(rect, ImageLockMode.ReadWrite, map.PixelFormat);
                                    int bytes = bmpData.Stride * map.Height;
                                    byte[] olddata = new byte[bytes];
                                    Marshal.Copy(bmpData.Scan0, olddata, 0, bytes);

                                    for (int row = 0; row < map.Height; row++)
                                    {
                                        int rowStart = row * bmpData.Stride;
                                        // Only the first width * 3 bytes of each row are pixels;
                                        // with width 5 that is 15 bytes, and any padding up to
                                        // Stride is left alone. Swapping bytes 0 and 2 of each
                                        // pixel exchanges blue and red.
                                        for (int k = rowStart; k < rowStart + map.Width * 3; k += 3)
                                        {
                                            byte t = olddata[k];
                                            olddata[k] = olddata[k + 2];
                                            olddata[k + 2] = t;
                                        }
                                    }

                                    Marshal.Copy(olddata, 0, bmpData.Scan0, bytes);
                                    map.UnlockBits(bmpData);
                                }
                                return map;
                            default:
                                return null;
                        }
                    }
                    catch (IOException)
                    {
                        return null;
                    }
                    catch (ArgumentException)
                    {
                        return null;
                    }
                }
            }
        }
    }
}
