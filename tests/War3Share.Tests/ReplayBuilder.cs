/*
 * Builds replay bytes in memory for the parser and client tests. Every record goes through one
 * BinaryWriter over a single body stream, so calls must follow file order. The constructor writes
 * the fixed opening and the host. Player records are written as called, so they belong before the
 * first data record, while Slot only queues bytes. The first TimeSlot, Chat, Leave or Build
 * flushes the queued slots through Start, and later Slot calls are never written. Build adds a
 * final zero record, zero-pads the body to 8192 bytes and wraps the compressed block in a
 * 0x44-byte header.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace War3Share.Tests
{
    /// <summary>
    /// Writes a classic W3G replay (version 1.20 unless Build is given another) record by record: game record and players, then
    /// slots, then replay data; Build packs it into one zlib block behind the header.
    /// </summary>
    internal class ReplayBuilder
    {
        /// <summary>
        /// Uncompressed body. Build copies it into a fixed 8192-byte buffer, so a larger body makes
        /// CopyTo throw.
        /// </summary>
        private readonly MemoryStream body = new MemoryStream();
        private readonly BinaryWriter w;
        private readonly List<byte[]> slots = new List<byte[]>();
        /// <summary>
        /// Set by the first Start so that the slot record is written exactly once.
        /// </summary>
        private bool started;

        public ReplayBuilder(string mapPath, uint checksum, byte hostId, string hostName)
        {
            this.w = new BinaryWriter(this.body);
            this.w.Write(0x110);
            this.w.Write((byte)0);
            this.PlayerRecord(hostId, hostName);
            this.Text("Game");
            this.w.Write((byte)0);
            var settings = new MemoryStream();
            var s = new BinaryWriter(settings);
            s.Write(new byte[] { 2, 0x48, 6, 0, 0, 116, 0, 84, 0 });
            // The checksum goes inside the encoded settings, and the parser test reads it back as
            // Map.Hash.
            s.Write(checksum);
            // Map path, then host name, each NUL-terminated. Encoding.ASCII turns any non-ASCII
            // character here into '?'.
            s.Write(Encoding.ASCII.GetBytes(mapPath + "\0" + hostName + "\0"));
            byte[] plain = settings.ToArray();
            // Encodes the settings in groups of up to seven bytes, each led by a mask byte with
            // bit 0 always set. An even byte is written plus one with its bit left clear; an odd
            // byte is written as is with bit j+1 set. For example 2, 0x48 becomes mask 1 then 3,
            // 0x49. Every written byte is odd and so never zero, which lets the zero after the
            // loop end the string.
            for (int i = 0; i < plain.Length; i += 7)
            {
                byte mask = 1;
                var chunk = new List<byte>();
                for (int j = 0; j < 7 && i + j < plain.Length; j++)
                {
                    byte b = plain[i + j];
                    if (b % 2 == 0)
                    {
                        b++;
                    }
                    else
                    {
                        mask |= (byte)(1 << (j + 1));
                    }
                    chunk.Add(b);
                }
                this.w.Write(mask);
                this.w.Write(chunk.ToArray());
            }
            this.w.Write((byte)0);
            this.w.Write(12);
            this.w.Write(new byte[] { 9, 0, 0, 0, 0, 0, 0, 0 });
        }

        public void Player(byte id, string name)
        {
            this.w.Write((byte)0x16);
            this.PlayerRecord(id, name);
            this.w.Write(0);
        }

        public void Slot(byte id, byte team, byte color, byte race)
        {
            // Nine bytes per slot: id, team, colour and race sit at positions 0, 4, 5 and 6, and
            // the other bytes are fixed.
            this.slots.Add(new byte[] { id, 100, 2, 0, team, color, race, 1, 100 });
        }

        /// <summary>
        /// increment is the game time in ms that this slot advances. The parser test sums these to
        /// reach B's leave time.
        /// </summary>
        public void TimeSlot(ushort increment, byte player, params byte[][] actions)
        {
            var block = new MemoryStream();
            foreach (byte[] a in actions)
            {
                block.Write(a, 0, a.Length);
            }
            this.Start(0x1F);
            // The length counts the 2-byte increment, the player byte, the 2-byte action length
            // and the actions, so it is block + 5, or 5 with no actions.
            this.w.Write((ushort)(block.Length + 5));
            this.w.Write(increment);
            this.w.Write(player);
            this.w.Write((ushort)block.Length);
            this.w.Write(block.ToArray());
        }

        public void Chat(byte player, uint mode, string message)
        {
            byte[] text = Encoding.UTF8.GetBytes(message);
            this.Start(0x20);
            this.w.Write(player);
            // The length covers the flag byte, the 4-byte mode, the text and its terminator. The
            // 5-byte "gl hf" gives 11.
            this.w.Write((ushort)(text.Length + 6));
            this.w.Write((byte)0x20);
            this.w.Write(mode);
            this.w.Write(text);
            this.w.Write((byte)0);
        }

        public void Leave(uint reason, byte player, uint result)
        {
            this.Start(0x17);
            this.w.Write(reason);
            this.w.Write(player);
            this.w.Write(result);
            this.w.Write(0);
        }

        /// <summary>
        /// length is the game length in ms stored in the header, and version is the number the
        /// parser reports as Version.
        /// </summary>
        public byte[] Build(int length, int version = 20)
        {
            // Writes the slots if no data record has come yet, then a zero record byte after the
            // last data record.
            this.Start(0);
            // The body is zero-padded to one 8192-byte block, and the header declares that full
            // size as the decompressed size.
            byte[] plain = new byte[8192];
            this.body.ToArray().CopyTo(plain, 0);
            var packed = new MemoryStream();
            // Disposing the deflater finishes the zlib stream before packed is read.
            // MemoryStream.ToArray still works once the stream is closed.
            using (var z = new DeflaterOutputStream(packed))
            {
                z.Write(plain, 0, plain.Length);
            }
            byte[] block = packed.ToArray();
            var file = new MemoryStream();
            var h = new BinaryWriter(file);
            h.Write(Encoding.ASCII.GetBytes("Warcraft III recorded game\x1A\0"));
            h.Write(0x44);
            // Total file size: the 0x44-byte header, an 8-byte block header (two ushort sizes and
            // an int) and the compressed block.
            h.Write(0x44 + 8 + block.Length);
            h.Write(1);
            h.Write(plain.Length);
            h.Write(1);
            h.Write(Encoding.ASCII.GetBytes("PX3W"));
            h.Write(version);
            // Read back by the parser as BuildNo.
            h.Write((ushort)6052);
            h.Write((ushort)0x8000);
            h.Write(length);
            h.Write(0);
            h.Write((ushort)block.Length);
            h.Write((ushort)plain.Length);
            h.Write(0);
            h.Write(block);
            return file.ToArray();
        }

        /// <summary>
        /// A game of A (human) against opponent (orc) on the map with that checksum.
        /// </summary>
        public static byte[] TwoPlayers(string map, uint checksum, string opponent, int length)
        {
            var b = new ReplayBuilder(map, checksum, 1, "A");
            b.Player(2, opponent);
            b.Slot(1, 0, 0, 0x41);
            b.Slot(2, 1, 1, 0x42);
            b.TimeSlot(1000, 1);
            return b.Build(length);
        }

        /// <summary>
        /// An ability action (0x10 to 0x14) with the order's id; a four-letter id like "hfoo".
        /// </summary>
        public static byte[] Ability(byte action, string id)
        {
            // Packs the four characters big-endian. BinaryWriter's little-endian write then stores
            // "hfoo" as the bytes o, o, f, h.
            return Ability(action, (uint)(id[0] << 24 | id[1] << 16 | id[2] << 8 | id[3]));
        }

        public static byte[] Ability(byte action, uint order)
        {
            // Zero bytes that follow the order id, picked by action − 0x10: 0x10 gets 8, 0x12 gets
            // 24. Any action outside 0x10 to 0x14 throws IndexOutOfRangeException.
            int[] tails = { 8, 16, 24, 32, 37 };
            var a = new MemoryStream();
            var aw = new BinaryWriter(a);
            aw.Write(action);
            aw.Write((ushort)0);
            aw.Write(order);
            aw.Write(new byte[tails[action - 0x10]]);
            return a.ToArray();
        }

        /// <summary>
        /// Every data record starts here. The first call emits the slot record: a length of 7 + 9
        /// per slot (two slots give 25), the count, the slots and six zero bytes.
        /// </summary>
        private void Start(byte record)
        {
            if (!this.started)
            {
                this.started = true;
                this.w.Write((byte)0x19);
                this.w.Write((ushort)(7 + this.slots.Count * 9));
                this.w.Write((byte)this.slots.Count);
                this.slots.ForEach(this.w.Write);
                this.w.Write(new byte[6]);
            }
            this.w.Write(record);
        }

        private void PlayerRecord(byte id, string name)
        {
            this.w.Write(id);
            this.Text(name);
            this.w.Write((byte)1);
            this.w.Write((byte)0);
        }

        /// <summary>
        /// NUL-terminated UTF-8, so non-ASCII player names keep their characters.
        /// </summary>
        private void Text(string value)
        {
            this.w.Write(Encoding.UTF8.GetBytes(value + "\0"));
        }
    }
}
