/*
 * Tests ReplayParser on replays made by ReplayBuilder, so every expected figure traces back to
 * bytes written here. MeleeReplay builds a three-player game, with A and B playing and C
 * observing, whose time slots add up to a 7000 ms length; the client panel tests also use it.
 * Parse swaps in a table-driven item handler so that ids resolve to fixed types and hero
 * abilities, while the DotA test keeps the parser's own handler. Other tests cover writing notes
 * back into the file, the byte-array constructor with a given hash, and the exceptions bad input
 * raises.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Obmevia.War3Share.W3gParser;
using Xunit;
using B = War3Share.Tests.ReplayBuilder;

namespace War3Share.Tests
{
    public class ReplayParserTests
    {
        internal static byte[] MeleeReplay()
        {
            var b = new B("Maps\\FrozenThrone\\(2)EchoIsles.w3x", 0x89ABCDEF, 1, "A");
            b.Player(2, "B");
            b.Player(3, "C");
            b.Slot(1, 0, 0, 0x41);
            b.Slot(2, 1, 1, 0x42);
            // Slot C is on team 12 with race 0x60, which the parser reports as an observer. The
            // slots of A and B give Human/Red and Orc/Blue.
            b.Slot(3, 12, 12, 0x60);
            // The second action here is the only one A makes without going through Ability, and it
            // still counts toward A's actions.
            b.TimeSlot(1000, 1, B.Ability(0x11, "hbar"), new byte[] { 0x16, 1, 2, 0 }.Concat(new byte[16]).ToArray());
            b.TimeSlot(0, 2, B.Ability(0x10, "opeo"));
            // Chat modes 0, 1 and 2 come back as the All, Allies and Observers channels.
            b.Chat(1, 0, "gl hf");
            b.TimeSlot(1000, 1, B.Ability(0x10, "Hamg"));
            // The trailing action spells ogru in stored byte order. The parser books it as a
            // cancel of that unit, so B's ogru count ends at 0.
            b.TimeSlot(0, 2, B.Ability(0x10, "ogru"), new byte[] { 0x1E, 0, (byte)'u', (byte)'r', (byte)'g', (byte)'o' });
            b.Chat(2, 1, "push");
            b.TimeSlot(1000, 1, B.Ability(0x10, "AHbz"), B.Ability(0x10, "AHwe"), B.Ability(0x10, "Rhpt"));
            b.TimeSlot(0, 2, B.Ability(0x10, "Rome"));
            b.Chat(3, 2, "好");
            b.TimeSlot(1000, 1, B.Ability(0x10, "AHbz"), B.Ability(0x10, "stwp"), B.Ability(0x12, 0xD0003));
            // Time keeps advancing with action-free slots. The increments before B's leave sum to
            // 6000 ms, and the last slot brings A's leave to 7000.
            b.TimeSlot(1000, 1, B.Ability(0x10, "stwp"));
            b.TimeSlot(1000, 1);
            b.Leave(1, 2, 7);
            b.Leave(1, 3, 0xB);
            b.TimeSlot(1000, 1);
            b.Leave(0xC, 1, 7);
            return b.Build(7000);
        }

        private static Replay Parse(ReplayParser parser)
        {
            // Must be set before Parse so the ids below resolve through the test table.
            parser.itemHandler = new TestItemHandler();
            return parser.Parse();
        }

        [Fact]
        public void ParsesMeleeReplay()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, MeleeReplay());
            Replay r = Parse(new ReplayParser(path));

            Assert.Equal(new[] { "A", "B", "C" }, r.Players.Select(p => p.Name));
            Player a = r.Players[0], b = r.Players[1], c = r.Players[2];
            Assert.Equal(new[] { Race.Human, Race.Orc }, new[] { a.Race, b.Race });
            Assert.Equal(new[] { PlayerColor.Red, PlayerColor.Blue }, new[] { a.Color, b.Color });
            Assert.True(c.IsObserver);
            Assert.Equal(3, r.Teams.Count);
            Assert.Equal(new[] { 0, 1 }, r.GameTeams.Select(t => t.TeamNo));
            Assert.Equal("(2)EchoIsles", r.Map.GetName());
            Assert.Equal(0x89ABCDEF, r.Map.Hash);
            Assert.Equal("Maps\\FrozenThrone\\(2)EchoIsles.w3x", r.Map.Path);
            Assert.Equal(7000, r.GameLength.TotalMilliseconds);
            Assert.Equal(20, r.Version);
            Assert.Equal(6052, r.BuildNo);
            Assert.Equal("1v1", r.PlayType);
            // A, host id 1 in the constructor, is both host and saver.
            Assert.Same(a, r.Host);
            Assert.Same(a, r.Saver);
            Assert.False(r.IsDota);
            Assert.Equal(new[] { "A:All:gl hf", "B:Allies:push", "C:Observers:好" },
                r.Chats.Select(ch => ch.Player.Name + ":" + ch.Channel + ":" + ch.Message));

            Assert.Equal(new[] { "hbar Building", "Hamg Hero", "AHbz Skill", "AHwe Skill", "Rhpt Research", "AHbz Skill", "stwp Item", "stwp Item" },
                a.BuildOrders.Select(o => o.Name + " " + o.Type));
            Assert.Equal(new[] { "opeo Unit False", "ogru Unit False", "ogru Unit True", "Rome Upgrade False" },
                b.BuildOrders.Select(o => o.Name + " " + o.Type + " " + o.IsCancel));
            // Hamg reaches level 3 from three skill points, AHbz twice and AHwe once, which puts
            // AHbz at level 2.
            Hero hero = a.Heroes["Hamg"];
            Assert.Equal(3, hero.Level);
            Assert.Equal(new[] { "AHbz", "AHwe" }, hero.GetAbilityNames());
            Assert.Equal(2, hero.GetAbilityLevel("AHbz"));
            Assert.Equal(2, a.Items["stwp"]);
            Assert.Equal(1, a.Buildings["hbar"]);
            Assert.Equal(1, a.Researches["Rhpt"]);
            Assert.Equal(0, b.Units["ogru"]);

            // A's 10 actions come as 2 in the first slot, then 1, 3, 3 and 1, spread over the full
            // 7000 ms.
            Assert.Equal(10, a.Actions);
            Assert.Equal(10 * 60000.0 / 7000, a.Apm, 6);
            var counts = a.ActionDetails.GetTypedActionCounts();
            // These four types add up to all 10 of A's actions.
            Assert.Equal(new[] { 3, 5, 1, 1 }, new[] { counts[ActionType.HeroSkill], counts[ActionType.Build], counts[ActionType.ChangeSelection], counts[ActionType.Rightclick] });
            // B's time ends at its leave, 6000 ms. B's 4 actions (opeo, ogru, its cancel, Rome)
            // give 4 × 60000 / 6000 = 40 APM.
            Assert.Equal(6000, b.GetTime().TotalMilliseconds);
            Assert.Equal(40, b.Apm);

            // Both results are derived from the three leave records.
            Assert.Equal(new[] { PlayResult.Winner, PlayResult.Loser }, new[] { a.Result, b.Result });
            Assert.Equal("A vs B @ (2)EchoIsles", r.GetName());
        }

        [Fact]
        public void NotesSurviveFlushAndTheReplayStaysPlayable()
        {
            byte[] data = MeleeReplay();
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            var parser = new ReplayParser(path);
            Replay first = Parse(parser);
            first.CustomData["Rating"] = "5";
            first.CustomData["Description"] = "精彩\r\n对局";
            // Writes the CustomData entries back into the replay file.
            parser.FlushCustomData();

            Replay second = Parse(new ReplayParser(path));
            Assert.Equal(first.CustomData, second.CustomData);
            Assert.Equal(first.Hash, second.Hash);
            Assert.NotEqual(0, second.Hash);
            Assert.Equal(first.GetName(), second.GetName());
            Assert.Equal(first.Players[0].BuildOrders.Count, second.Players[0].BuildOrders.Count);
            // The file still starts with the original bytes, so the notes sit after the replay
            // data and the game itself is untouched.
            Assert.Equal(data, File.ReadAllBytes(path).Take(data.Length));

            // The byte-array constructor takes the hash as given, points FileName at the temp path
            // for that hash, and still reads the notes. The test deletes that file afterwards.
            Replay saved = Parse(new ReplayParser(File.ReadAllBytes(path), 42));
            Assert.Equal(42, saved.Hash);
            Assert.Equal(ReplayParser.GetTempFilePath(42), saved.FileName);
            Assert.Equal("5", saved.CustomData["Rating"]);
            File.Delete(saved.FileName);
        }

        [Fact]
        public void DotaReplayGetsStatisticsModeAndHeroSkills()
        {
            // The map path marks the game as DotA, and the chat "-apem" becomes DotaMode.
            var b = new B("Maps\\Download\\DotA v6.48b.w3x", 1, 1, "A");
            b.Player(2, "B");
            b.Slot(1, 0, 1, 0x60);
            b.Slot(2, 1, 7, 0x60);
            b.Chat(1, 0, "-apem");
            // The statistics arrive as cache actions whose mission matches each player's slot
            // colour (1 for A, 7 for B). As asserted, key 1 gives kills, key 4 denies and key 2
            // deaths.
            b.TimeSlot(1000, 1, B.Ability(0x10, "E002"), B.Ability(0x10, "A04B"), B.Ability(0x10, "Aamk"),
                Cache("1", "1", 7), Cache("1", "4", 2), Cache("7", "2", 3));
            b.TimeSlot(0, 2, B.Ability(0x10, "Edem"), B.Ability(0x10, "AEbl"));
            // No test item handler is set here, so ids resolve through the parser's own handler.
            Replay r = new ReplayParser(Write(b.Build(1000))).Parse();

            Assert.True(r.IsDota);
            Assert.True(r.HasDotaStatistics);
            Assert.Equal("-apem", r.DotaMode);
            Player a = r.Players[0];
            Assert.Equal(new[] { 7, 2, 0 }, new[] { a.Kills, a.Denies, a.Death });
            Assert.Equal(3, r.Players[1].Death);
            // E002 takes two skills, A04B and Aamk, which brings it to level 2.
            Assert.Equal(2, a.Heroes["E002"].Level);
            Assert.Equal(new[] { ItemType.Hero, ItemType.Skill, ItemType.Skill }, a.BuildOrders.Select(o => o.Type).ToArray());
            Assert.Equal(new[] { "AEbl" }, r.Players[1].Heroes["Edem"].GetAbilityNames());
        }

        [Fact]
        public void BadDataThrowsParserExceptionAndFileErrorsStayIOException()
        {
            // Arbitrary text is rejected as a parse error rather than read as a replay.
            Assert.Throws<W3gParserException>(() => new ReplayParser(Write(System.Text.Encoding.UTF8.GetBytes("这不是录像\r\n"))).Parse());
            byte[] data = MeleeReplay();
            // Cutting 20 bytes off the end of the compressed block must also surface as
            // W3gParserException.
            Assert.Throws<W3gParserException>(() => new ReplayParser(Write(data.Take(data.Length - 20).ToArray())).Parse());
            // A missing file keeps its IO exception instead of having it wrapped.
            Assert.Throws<FileNotFoundException>(() => new ReplayParser(Path.Combine(Path.GetTempPath(), "missing.w3g")).Parse());
        }

        private static string Write(byte[] data)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            return path;
        }

        private static byte[] Cache(string mission, string key, int value)
        {
            // Builds a cache action: the 0x6B byte, a fixed first string, then the mission and
            // key, each NUL-terminated ASCII, then the 32-bit value.
            var s = new MemoryStream();
            var w = new BinaryWriter(s);
            w.Write((byte)0x6B);
            w.Write(System.Text.Encoding.ASCII.GetBytes("dr.x\0" + mission + "\0" + key + "\0"));
            w.Write(value);
            return s.ToArray();
        }

        /// <summary>
        /// Maps the ids used in MeleeReplay to types, and any other id yields default(ItemType).
        /// Every ability is credited to Hamg, whose ability list is fixed to four ids. Names equal
        /// the ids, which is why build orders read like "hbar Building", and merging returns the id
        /// unchanged.
        /// </summary>
        private class TestItemHandler : ItemHandler
        {
            private static readonly Dictionary<string, ItemType> Types = new Dictionary<string, ItemType>
            {
                { "hbar", ItemType.Building }, { "opeo", ItemType.Unit }, { "ogru", ItemType.Unit }, { "Hamg", ItemType.Hero },
                { "AHbz", ItemType.HeroAbility }, { "AHwe", ItemType.HeroAbility }, { "Rhpt", ItemType.Research },
                { "Rome", ItemType.Upgrade }, { "stwp", ItemType.Item },
            };

            protected override ItemType GetItemType(string id)
            {
                ItemType type;
                Types.TryGetValue(id, out type);
                return type;
            }

            protected override string[] GetHeroesByAbility(string abilityId)
            {
                return new[] { "Hamg" };
            }

            protected override string[] GetAbilitiesByHero(string heroId)
            {
                return new[] { "AHbz", "AHwe", "AHab", "AHmt" };
            }

            public override string GetItemName(string itemId)
            {
                return itemId;
            }

            protected override string GetItemIdToMerge(string oldId)
            {
                return oldId;
            }
        }
    }
}
