/*
 * Checks melee names and item types, both through a replay parsed from
 * ReplayParserTests.MeleeReplay and directly on MeleeItemHandler.
 */
using System.IO;
using System.Linq;
using Obmevia.War3Share.W3gParser;
using Xunit;

namespace War3Share.Tests
{
    public class MeleeItemHandlerTests
    {
        [Fact]
        public void MeleeReplayIsNamedAndTypedByTheMeleeHandler()
        {
            string path = Path.GetTempFileName();
            // The replay is written to a temp file, parsed, and the file is deleted before any
            // assertion.
            File.WriteAllBytes(path, ReplayParserTests.MeleeReplay());
            Replay r = new ReplayParser(path).Parse();
            File.Delete(path);

            Assert.Equal("步兵", r.GetItemName("hfoo"));
            Assert.Equal("大魔法师", r.GetItemName("Hamg"));
            Assert.Equal("暴风雪", r.GetItemName("AHbz"));
            Assert.Equal("国王祭坛", r.GetItemName("halt"));
            Assert.Equal("钢铁铸剑", r.GetItemName("Rhme"));
            Assert.Equal("攻击之爪+12", r.GetItemName("ratc"));
            // An id the handler does not know comes back unchanged.
            Assert.Equal("A0LB", r.GetItemName("A0LB"));

            Player a = r.Players[0], b = r.Players[1];
            // Build orders keep replay order, so a skill learned twice appears twice.
            Assert.Equal(new[] { "hbar Building", "Hamg Hero", "AHbz Skill", "AHwe Skill", "Rhpt Research", "AHbz Skill", "stwp Item", "stwp Item" },
                a.BuildOrders.Select(o => o.Name + " " + o.Type));
            Assert.Equal(new[] { ItemType.Unit, ItemType.Unit, ItemType.Unit, ItemType.Research }, b.BuildOrders.Select(o => o.Type).ToArray());
            // A hero's abilities are listed once each, in the order they were first learned.
            Assert.Equal(new[] { "AHbz", "AHwe" }, a.Heroes["Hamg"].GetAbilityNames());
        }

        [Fact]
        public void UpgradesAreTypedAndMorphsShareTheHerosSkills()
        {
            var handler = new MeleeItemHandler();
            Assert.Equal(ItemType.Upgrade, handler.TypeOf("hkee"));
            Assert.Equal(ItemType.Upgrade, handler.TypeOf("uzg1"));
            Assert.Equal(new[] { "Ntin" }, handler.HeroesOf("ANsy"));
            // MergeId maps the morph's id to its hero, so both ids yield the same abilities.
            Assert.Equal(handler.AbilitiesOf("Ntin"), handler.AbilitiesOf(handler.MergeId("Nrob")));
        }
    }
}
