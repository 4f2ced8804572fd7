/*
 * Turns a W3G replay file or byte array into a Replay. Parse checks the header, inflates the
 * compressed blocks into one stream, and reads the game record, player records and slots before
 * walking the time slots. During that walk the parser keeps a running game clock and the set of
 * players who have left. Each action, chat, leave and cache record is stamped with that clock and
 * written into the Replay and its Player objects. Team results and play type are settled only
 * after the whole stream is read. Notes stored past the recorded size are read into customData,
 * and FlushCustomData, which needs a prior Parse, writes them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip.Compression;
using Obmevia.War3Share.W3gParser.Dota;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// Reads a classic W3G replay (1.15 to 1.21 layout): header, zlib blocks, game record, slots
    /// and the time slots with their actions, chats and leave records.
    /// </summary>
    public class ReplayParser
    {
        /// <summary>
        /// Read decodes exactly this many leading bytes as ASCII and compares them, the two
        /// trailing control characters included.
        /// </summary>
        private const string Signature = "Warcraft III recorded game\x1A\0";

        /// <summary>
        /// The notes follow the replay's last block, past the file size the header records, where
        /// the game never reads: this marker, the entry count, then each key and value as
        /// BinaryWriter writes them (length-prefixed UTF-8). FlushCustomData rewrites only that tail.
        /// </summary>
        private static readonly byte[] NotesMarker = Encoding.ASCII.GetBytes("W3G-NOTES");

        /// <summary>
        /// Indexed by action id minus 0x10, so each of the ability actions 0x10 to 0x14 gets its
        /// own tail length.
        /// </summary>
        private static readonly int[] AbilityTails = { 8, 16, 24, 32, 37 };

        /// <summary>
        /// Names for computer slots, picked by slot byte 7 clamped to the last entry.
        /// </summary>
        private static readonly string[] ComputerNames = { "电脑(简单)", "电脑(普通)", "电脑(疯狂)" };

        private readonly string fileName;
        private readonly byte[] data;
        private readonly long hash;
        /// <summary>
        /// Players whose leave record has been seen; Read clears it, ReadLeave fills it, and
        /// ReadGame and IsPlaying use it to tell who is still in the game.
        /// </summary>
        private readonly HashSet<Player> left = new HashSet<Player>();
        private Replay replay;
        /// <summary>
        /// Byte count the header records for the replay proper; notes start at this offset.
        /// </summary>
        private int replaySize;
        /// <summary>
        /// Game clock in milliseconds, advanced by each time slot and stamped on orders, chats,
        /// leaves and actions.
        /// </summary>
        private int time;

        /// <summary>
        /// The handler for the replay's ids; when null, Parse picks it by the map.
        /// </summary>
        internal ItemHandler itemHandler;

        public ReplayParser(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// A saved replay: its bytes are written to GetTempFilePath(hash), which becomes its file.
        /// </summary>
        public ReplayParser(byte[] data, long hash)
        {
            // Parse reads these bytes directly, so the temp file serves as the Replay's file name
            // and as the target of FlushCustomData.
            this.data = data;
            this.hash = hash;
            this.fileName = GetTempFilePath(hash);
            // Replaces any earlier file with the same hash.
            File.WriteAllBytes(this.fileName, data);
        }

        public static string GetTempFilePath(long hash)
        {
            // Example: hash 42 gives 42.w3g in the user's temp folder.
            return Path.Combine(Path.GetTempPath(), hash + ".w3g");
        }

        public Replay Parse()
        {
            byte[] bytes = this.data ?? File.ReadAllBytes(this.fileName);
            try
            {
                // Read resets the replay, clock and leave set first, so Parse can run more than
                // once.
                this.Read(bytes);
            }
            catch (Exception e) when (e is EndOfStreamException || e is SharpZipBaseException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Truncated or malformed data that runs off a buffer or fails to inflate surfaces
                // as these exceptions. They are wrapped so callers see one exception type, while a
                // W3gParserException thrown inside passes through unchanged.
                throw new W3gParserException("录像文件不完整或已损坏", e);
            }
            return this.replay;
        }

        public void FlushCustomData()
        {
            // Needs Parse to have run first, since it uses replay and replaySize; the file is
            // opened for writing only.
            using (FileStream stream = new FileStream(this.fileName, FileMode.Open, FileAccess.Write))
            {
                // Cutting the file at replaySize drops any earlier notes before the new ones are
                // appended, so repeated flushes never stack up.
                stream.SetLength(this.replaySize);
                stream.Position = this.replaySize;
                BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8);
                writer.Write(NotesMarker);
                // Writes the count as a four-byte int, matching the ReadInt32 in ReadNotes.
                writer.Write(this.replay.customData.Count);
                foreach (KeyValuePair<string, string> pair in this.replay.customData)
                {
                    writer.Write(pair.Key);
                    writer.Write(pair.Value);
                }
                writer.Flush();
            }
        }

        private void Read(byte[] bytes)
        {
            // All header fields read below lie inside the first 0x44 bytes, so shorter files are
            // rejected before any of them is read.
            if (bytes.Length < 0x44 || Encoding.ASCII.GetString(bytes, 0, Signature.Length) != Signature)
            {
                throw new W3gParserException("不是录像文件");
            }
            // Recorded size of the replay itself; the file may be longer when notes follow.
            this.replaySize = (int)ParserUtility.GetUInt(bytes, 0x20);
            if (bytes.Length < this.replaySize)
            {
                throw new W3gParserException("录像文件不完整");
            }
            Replay r = this.replay = new Replay();
            this.left.Clear();
            this.time = 0;
            r.version = (int)ParserUtility.GetUInt(bytes, 0x34);
            r.buildNo = ParserUtility.GetUShort(bytes, 0x38);
            r.length = (int)ParserUtility.GetUInt(bytes, 0x3C);
            // A saved replay keeps the hash it was given. Otherwise the hash covers only the first
            // replaySize bytes, so editing the notes never changes it.
            r.hash = this.data != null ? this.hash : HashOf(bytes, this.replaySize);
            r.size = bytes.Length;
            r.fileName = this.fileName;

            MemoryStream body = new MemoryStream();
            // The first block starts at the offset stored at 0x1C, and the loop runs once per
            // block counted at 0x2C. Each block has an eight-byte header: the packed length is at
            // offset 0, the unpacked length at offset 2, and the zlib data follows.
            int pos = (int)ParserUtility.GetUInt(bytes, 0x1C);
            for (uint i = ParserUtility.GetUInt(bytes, 0x2C); i > 0; i--)
            {
                int packed = ParserUtility.GetUShort(bytes, pos);
                byte[] buffer = new byte[ParserUtility.GetUShort(bytes, pos + 2)];
                Inflater inflater = new Inflater();
                inflater.SetInput(bytes, pos + 8, packed);
                // Only the bytes the inflater actually produced are appended, so a short block
                // adds fewer bytes than its header claims.
                body.Write(buffer, 0, inflater.Inflate(buffer));
                pos += 8 + packed;
            }
            // Rewinds so that ReadGame starts at the first inflated byte.
            body.Position = 0;
            this.ReadGame(new BinaryReader(body));
            // Notes are read after the game so that customData lands in the Replay just built.
            this.ReadNotes(bytes);
        }

        private static long HashOf(byte[] bytes, int count)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Takes the first eight bytes of the MD5 digest as the hash, and turns 0 into 1 so
                // a computed hash is never zero.
                long value = BitConverter.ToInt64(md5.ComputeHash(bytes, 0, count), 0);
                return value == 0 ? 1 : value;
            }
        }

        private void ReadGame(BinaryReader reader)
        {
            Replay r = this.replay;
            Dictionary<byte, Player> records = new Dictionary<byte, Player>();
            // An unknown dword, then the host's record id.
            reader.ReadBytes(5);
            // The host's player record comes first and is also stored in records, so its slot can
            // find it later.
            r.host = ReadPlayer(reader, records);
            ParserUtility.ReadString(reader, out r.name);
            reader.ReadByte();
            // The settings block is decoded first; its first four bytes are the game flags, and
            // the map values start at offsets 9 and 13.
            byte[] settings = ParserUtility.GetDecodedBytes(reader);
            byte[] flags = new byte[4];
            Array.Copy(settings, flags, 4);
            r.settings = new GameSettings(flags);
            r.map = new MapInfo(ParserUtility.GetUInt(settings, 9), ParserUtility.GetString(settings, 13));
            // DotA is detected by a case-insensitive search for dota anywhere in the map path.
            r.isDota = r.map.Path.IndexOf("dota", StringComparison.OrdinalIgnoreCase) >= 0;
            // A handler set before Parse wins over the map-based choice.
            r.itemHandler = this.itemHandler ?? (r.isDota ? (ItemHandler)new DotaItemHandler() : new MeleeItemHandler());
            reader.ReadUInt32();
            r.type = (GameType)reader.ReadByte();
            reader.ReadBytes(7);

            byte recordId;
            // Records with id 0x16 are further player records, each followed by four bytes; the
            // first record with another id must be the 0x19 slot record.
            while ((recordId = reader.ReadByte()) == 0x16)
            {
                ReadPlayer(reader, records);
                reader.ReadUInt32();
            }
            if (recordId != 0x19)
            {
                throw new W3gParserException("不是录像文件");
            }
            int length = reader.ReadUInt16();
            byte count = reader.ReadByte();
            // Slot width is the record length minus seven, split over the slots: length 115 with
            // 12 slots gives 9-byte slots, enough to hold a handicap.
            int size = (length - 7) / count;
            for (byte i = 0; i < count; i++)
            {
                byte[] slot = reader.ReadBytes(size);
                Player p;
                // Only slots whose byte 2 is 2 are taken; all others are skipped.
                if (slot[2] != 2)
                {
                    continue;
                }
                // A byte 3 of 1 marks a computer, so a new Player is made here instead of being
                // looked up in records.
                if (slot[3] == 1)
                {
                    p = new Player();
                    p.isComputer = true;
                    p.name = ComputerNames[Math.Min(slot[7], (byte)2)];
                }
                else if (!records.TryGetValue(slot[0], out p))
                {
                    // Human slots whose byte 0 matches no player record are left out.
                    continue;
                }
                p.slotNo = i;
                p.teamNo = slot[4];
                p.color = (PlayerColor)slot[5];
                p.race = RaceOf(slot[6]);
                p.handicap = size >= 9 ? slot[8] : 100;
                // Team 12 is the observer team, and each team inherits the observer flag from
                // every player added to it.
                p.isObserver = slot[4] == 12;
                Team team = r.GetTeamByNo(p.teamNo);
                team.isObserver = p.isObserver;
                team.Players.Add(p);
                r.players.Add(p);
            }
            reader.ReadBytes(6);

            // Players and teams must exist before ReadData, since actions, chats and leaves look
            // players up by id.
            this.ReadData(reader);

            // Anyone without a leave record stayed to the end and gets the replay's full length as
            // play time.
            foreach (Player p in r.players)
            {
                if (!this.left.Contains(p))
                {
                    p.time = r.length;
                }
            }
            // When no leave record set a saver, the host is used.
            if (r.saver == null)
            {
                r.saver = r.host;
            }
            // Open results are settled here. If some team won, every undecided team lost;
            // otherwise a single undecided team among several won. For example, in a 1v1 where one
            // side left with result 0x08, the other side becomes Winner.
            List<Team> teams = r.GameTeams;
            bool won = teams.Exists(t => t.result == PlayResult.Winner);
            List<Team> open = teams.FindAll(t => t.result == PlayResult.Unknown);
            foreach (Team t in open)
            {
                t.result = won ? PlayResult.Loser : (open.Count == 1 && teams.Count > 1 ? PlayResult.Winner : PlayResult.Unknown);
            }
            // Players take their team's final result.
            foreach (Team t in teams)
            {
                t.Players.ForEach(p => p.result = t.result);
            }
            // More than two single-player teams give FFA; anything else joins the team sizes, so 2
            // and 2 gives 2v2 and two single players give 1v1.
            r.playType = teams.Count > 2 && teams.TrueForAll(t => t.Players.Count == 1)
                ? "FFA"
                : string.Join("v", teams.ConvertAll(t => t.Players.Count.ToString()).ToArray());
        }

        /// <summary>
        /// Reads one player record: an id byte, the name, then a length byte and that many skipped
        /// bytes. A later record with the same id replaces the earlier one in records.
        /// </summary>
        private static Player ReadPlayer(BinaryReader reader, Dictionary<byte, Player> records)
        {
            Player p = new Player();
            p.id = reader.ReadByte();
            ParserUtility.ReadString(reader, out p.name);
            reader.ReadBytes(reader.ReadByte());
            records[p.id] = p;
            return p;
        }

        private static Race RaceOf(byte flags)
        {
            // Only the low six bits pick the race: 0x44 masks to 0x04, Night Elf, while 0x20 or
            // any unlisted value yields Random.
            switch (flags & 0x3F)
            {
                case 0x01:
                    return Race.Human;
                case 0x02:
                    return Race.Orc;
                case 0x04:
                    return Race.NightElf;
                case 0x08:
                    return Race.Undead;
                default:
                    return Race.Random;
            }
        }

        private void ReadNotes(byte[] bytes)
        {
            // No notes are read when nothing follows the replay or too little follows to hold the
            // marker.
            if (bytes.Length < this.replaySize + NotesMarker.Length)
            {
                return;
            }
            BinaryReader reader = new BinaryReader(new MemoryStream(bytes, this.replaySize, bytes.Length - this.replaySize), Encoding.UTF8);
            // Bytes after the replay that do not start with the marker are ignored.
            if (!reader.ReadBytes(NotesMarker.Length).SequenceEqual(NotesMarker))
            {
                return;
            }
            for (int n = reader.ReadInt32(); n > 0; n--)
            {
                string key = reader.ReadString();
                // A repeated key keeps its last value.
                this.replay.customData[key] = reader.ReadString();
            }
        }

        private void ReadData(BinaryReader reader)
        {
            Stream stream = reader.BaseStream;
            // Each record is an id byte followed by a layout chosen by that id; an unknown id
            // aborts the parse, because its length cannot be known.
            while (stream.Position < stream.Length)
            {
                byte id = reader.ReadByte();
                switch (id)
                {
                    case 0x00:
                        // The last block is padded with zeros.
                        return;
                    case 0x17:
                        this.ReadLeave(reader);
                        break;
                    case 0x1A:
                    case 0x1B:
                    case 0x1C:
                        reader.ReadUInt32();
                        break;
                    case 0x1E:
                    case 0x1F:
                        // A time slot holds its byte length, the milliseconds it adds to the
                        // clock, and then command blocks, each made of a player id, a length and
                        // actions.
                        long end = reader.ReadUInt16() + stream.Position;
                        this.time += reader.ReadUInt16();
                        while (stream.Position < end)
                        {
                            Player p = this.replay.GetPlayerById(reader.ReadByte());
                            long blockEnd = reader.ReadUInt16() + stream.Position;
                            // Actions are read until the block ends or ReadAction meets an unknown
                            // id; an unknown player skips the block entirely.
                            while (p != null && stream.Position < blockEnd && this.ReadAction(reader, p))
                            {
                            }
                            // Jumping to blockEnd keeps the stream aligned, whatever ReadAction
                            // consumed.
                            stream.Position = blockEnd;
                        }
                        break;
                    case 0x20:
                        this.ReadChat(reader);
                        break;
                    case 0x22:
                        // A length byte gives how many bytes to skip.
                        reader.ReadBytes(reader.ReadByte());
                        break;
                    case 0x23:
                        reader.ReadBytes(10);
                        break;
                    case 0x2F:
                        reader.ReadBytes(8);
                        break;
                    default:
                        throw new W3gParserException("录像数据无法识别: 0x" + id.ToString("X2"));
                }
            }
        }

        private void ReadLeave(BinaryReader reader)
        {
            // Every field is read before the null check, so the stream stays aligned even for an
            // unknown player id.
            uint reason = reader.ReadUInt32();
            Player p = this.replay.GetPlayerById(reader.ReadByte());
            uint result = reader.ReadUInt32();
            reader.ReadUInt32();
            if (p == null)
            {
                return;
            }
            // A leaver's play time is the clock at the leave record.
            p.time = this.time;
            this.left.Add(p);
            // Reason 0x0C makes this player the replay's saver; the last such record wins.
            if (reason == 0x0C)
            {
                this.replay.saver = p;
            }
            // An observer leaving never affects team results.
            if (p.isObserver)
            {
                return;
            }
            // 0x09 won, 0x08 lost; a team that leaves while another still plays lost.
            Team team = this.replay.GetTeamByNo(p.teamNo);
            if (result == 0x09)
            {
                team.result = PlayResult.Winner;
            }
            else if (team.result == PlayResult.Unknown
                && (result == 0x08 || !this.IsPlaying(team) && this.replay.GameTeams.Exists(this.IsPlaying)))
            {
                // Only an Unknown team is marked lost, whereas a 0x09 record sets Winner at any
                // time. IsPlaying already counts this player as gone, since left was updated
                // above.
                team.result = PlayResult.Loser;
            }
        }

        private bool IsPlaying(Team team)
        {
            // A team is still playing while any of its players has no leave record.
            return team.Players.Exists(p => !this.left.Contains(p));
        }

        private void ReadChat(BinaryReader reader)
        {
            ChatInfo chat = new ChatInfo();
            chat.player = this.replay.GetPlayerById(reader.ReadByte());
            long end = reader.ReadUInt16() + reader.BaseStream.Position;
            // A flag byte other than 0x10 is followed by a four-byte mode; modes 0 to 2 map
            // straight to channels, and anything higher counts as private.
            if (reader.ReadByte() != 0x10)
            {
                uint mode = reader.ReadUInt32();
                chat.channel = mode < 3 ? (ChatChannel)mode : ChatChannel.Private;
            }
            ParserUtility.ReadString(reader, out chat.message);
            // Seeking to end skips whatever follows the message inside the record.
            reader.BaseStream.Position = end;
            chat.time = this.time;
            this.replay.chats.Add(chat);
            // In DotA, the host's first chat that starts with a dash is kept as the game mode.
            if (this.replay.isDota && this.replay.dotaMode == null && chat.player == this.replay.host && chat.message.StartsWith("-"))
            {
                this.replay.dotaMode = chat.message;
            }
        }

        /// <summary>
        /// Reads one action of the player; false for an id these versions do not have.
        /// </summary>
        private bool ReadAction(BinaryReader reader, Player p)
        {
            byte id = reader.ReadByte();
            // skip is the fixed tail read after the switch. type stays OtherObsolete unless a case
            // changes it, and null means the action is not counted.
            int skip = 0;
            ActionType? type = ActionType.OtherObsolete;
            switch (id)
            {
                case 0x10:
                case 0x11:
                case 0x12:
                case 0x13:
                case 0x14:
                    reader.ReadUInt16();
                    uint order = reader.ReadUInt32();
                    // Reads a two-byte flag, the order id, then that action's tail from
                    // AbilityTails; only the order id decides the action type.
                    reader.ReadBytes(AbilityTails[id - 0x10]);
                    type = this.ReadOrder(p, order);
                    break;
                case 0x16:
                case 0x17:
                    reader.ReadByte();
                    // Selection and group assignment carry a unit count and eight bytes per unit,
                    // so 3 units skip 24 bytes.
                    skip = reader.ReadUInt16() * 8;
                    type = id == 0x16 ? ActionType.ChangeSelection : ActionType.AssignGroup;
                    break;
                case 0x18:
                    skip = 2;
                    type = ActionType.SelectGroup;
                    break;
                case 0x19:
                    skip = 12;
                    type = ActionType.Other1;
                    break;
                case 0x1C:
                    skip = 9;
                    type = ActionType.Other1;
                    break;
                case 0x1D:
                case 0x21:
                    skip = 8;
                    type = ActionType.Other1;
                    break;
                case 0x1E:
                    reader.ReadByte();
                    // A cancel uses the same id format as orders and is logged as a cancelled
                    // order when an id comes back.
                    string cancelled = ParserUtility.StringFromUInt(reader.ReadUInt32());
                    if (cancelled != null)
                    {
                        this.Order(p, cancelled, true);
                    }
                    type = ActionType.Build;
                    break;
                case 0x50:
                    skip = 5;
                    type = ActionType.Other2;
                    break;
                case 0x51:
                    skip = 9;
                    type = ActionType.Other2;
                    break;
                case 0x68:
                    skip = 12;
                    type = ActionType.Other2;
                    break;
                case 0x61:
                case 0x66:
                case 0x67:
                    type = ActionType.Keyboard;
                    break;
                // Pause, game speed, saving and cheats.
                case 0x01:
                case 0x02:
                case 0x04:
                case 0x05:
                case 0x20:
                case 0x22:
                case 0x23:
                case 0x24:
                case 0x25:
                case 0x26:
                case 0x29:
                case 0x2A:
                case 0x2B:
                case 0x2C:
                case 0x2F:
                case 0x30:
                case 0x31:
                case 0x32:
                    // These keep the default type, so they still count as actions.
                    break;
                case 0x03:
                    skip = 1;
                    break;
                case 0x06:
                    string saveName;
                    // The save name is read only to move past it.
                    ParserUtility.ReadString(reader, out saveName);
                    break;
                case 0x07:
                case 0x2E:
                    skip = 4;
                    break;
                case 0x27:
                case 0x28:
                case 0x2D:
                    skip = 5;
                    break;
                // Sent by the game or the map, not by the player's hand.
                case 0x1A:
                    type = null;
                    break;
                case 0x1B:
                    skip = 9;
                    type = null;
                    break;
                case 0x60:
                    reader.ReadBytes(8);
                    string command;
                    ParserUtility.ReadString(reader, out command);
                    type = null;
                    break;
                case 0x62:
                    skip = 12;
                    type = null;
                    break;
                case 0x69:
                case 0x6A:
                    skip = 16;
                    type = null;
                    break;
                case 0x6B:
                case 0x70:
                    // 0x6B records carry a four-byte value after their three strings; 0x70 records
                    // do not.
                    this.ReadCache(reader, id == 0x6B);
                    type = null;
                    break;
                case 0x75:
                    skip = 1;
                    type = null;
                    break;
                default:
                    // An unknown id stops the block here, and the caller then jumps to the block
                    // end.
                    return false;
            }
            reader.ReadBytes(skip);
            if (type.HasValue)
            {
                // Only actions with a type raise the player's count and action details, both
                // stamped with the current clock.
                p.actions++;
                p.actionDetails.AddAction(this.time, type.Value);
            }
            return true;
        }

        private ActionType ReadOrder(Player p, uint order)
        {
            // When StringFromUInt yields an id, the order is logged; hero abilities count as
            // HeroSkill and every other id as Build.
            string id = ParserUtility.StringFromUInt(order);
            if (id != null)
            {
                return this.Order(p, id, false) == ItemType.HeroAbility ? ActionType.HeroSkill : ActionType.Build;
            }
            // Otherwise fixed values and ranges pick right-click, move and item-skill orders, and
            // the rest fall back to BasicSkill.
            if (order == 0xD0003)
            {
                return ActionType.Rightclick;
            }
            if (order >= 0xD0004 && order <= 0xD0019)
            {
                return ActionType.Move;
            }
            if (order >= 0xD0021 && order <= 0xD002D)
            {
                return ActionType.ItemSkill;
            }
            return ActionType.BasicSkill;
        }

        /// <summary>
        /// Records a train, build, research, purchase or learned skill (or its cancel) and returns
        /// the id's type.
        /// </summary>
        private ItemType Order(Player p, string id, bool cancel)
        {
            ItemHandler handler = this.replay.itemHandler;
            // The id goes through the handler's MergeId before typing, so both the type and the
            // stored name use the merged id.
            id = handler.MergeId(id);
            ItemType type = handler.TypeOf(id);
            OrderItem item = new OrderItem();
            item.name = id;
            item.time = this.time;
            item.isCancel = cancel;
            item.type = type;
            // Hero abilities are listed as Skill in the build order and credited to a hero through
            // Learn.
            if (type == ItemType.HeroAbility)
            {
                item.type = ItemType.Skill;
                this.Learn(p, id);
            }
            else
            {
                Units units = UnitsOf(p, type);
                // Types with no Units collection are not recorded at all, though the type is still
                // returned.
                if (units == null)
                {
                    return type;
                }
                // This must come before GetOrAdd below: a hero trained while already known is a
                // revive, while its first training is not.
                item.isRevive = type == ItemType.Hero && !cancel && p.heroes[id] != null;
                if (cancel)
                {
                    units.Cancel(item);
                }
                else if (units.Order(item) == null)
                {
                    // When Units.Order returns null, the order is left out of the build order.
                    return type;
                }
                if (type == ItemType.Hero && !cancel)
                {
                    p.heroes.GetOrAdd(id);
                }
            }
            p.buildOrders.Add(item);
            return type;
        }

        /// <summary>
        /// The player's first hero that has the skill learns it; else the first hero the handler
        /// ties to the skill.
        /// </summary>
        private void Learn(Player p, string skill)
        {
            ItemHandler handler = this.replay.itemHandler;
            foreach (Hero hero in p.heroes.Items)
            {
                if (Array.IndexOf(handler.AbilitiesOf(hero.Name), skill) >= 0)
                {
                    hero.LearnAbility(skill);
                    return;
                }
            }
            string[] heroes = handler.HeroesOf(skill);
            // If the handler ties no hero to the skill, the skill is dropped.
            if (heroes.Length > 0)
            {
                p.heroes.GetOrAdd(heroes[0]).LearnAbility(skill);
            }
        }

        private static Units UnitsOf(Player p, ItemType type)
        {
            // Units and heroes share one collection, research and upgrades share another, and
            // other types give null.
            switch (type)
            {
                case ItemType.Unit:
                case ItemType.Hero:
                    return p.units;
                case ItemType.Building:
                    return p.buildings;
                case ItemType.Item:
                    return p.items;
                case ItemType.Research:
                case ItemType.Upgrade:
                    return p.researches;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Game cache syncs; DotA stores a player's kills, deaths, creeps and denies in "dr.x"
        /// under the player's color number, keys "1" to "4".
        /// </summary>
        private void ReadCache(BinaryReader reader, bool hasValue)
        {
            string file, mission, key;
            ParserUtility.ReadString(reader, out file);
            ParserUtility.ReadString(reader, out mission);
            ParserUtility.ReadString(reader, out key);
            // 0x70 records end after the three strings.
            if (!hasValue)
            {
                return;
            }
            // The value is read before the DotA checks so the stream stays aligned for every
            // record.
            int value = reader.ReadInt32();
            int color;
            // Records count only in DotA, in file dr.x, with a numeric mission that names a color
            // index, for example 0 for Red.
            if (!this.replay.isDota || file != "dr.x" || !int.TryParse(mission, out color))
            {
                return;
            }
            foreach (Player p in this.replay.players)
            {
                // Every non-observer with that color gets the value.
                if ((int)p.color != color || p.isObserver)
                {
                    continue;
                }
                switch (key)
                {
                    case "1":
                        p.kills = value;
                        break;
                    case "2":
                        p.death = value;
                        break;
                    case "3":
                        p.creepsKilled = value;
                        break;
                    case "4":
                        p.denies = value;
                        break;
                    default:
                        // An unknown key ends the whole method without marking statistics.
                        return;
                }
                // Set only after a known key has been stored.
                this.replay.hasDotaStatistics = true;
            }
        }
    }
}
