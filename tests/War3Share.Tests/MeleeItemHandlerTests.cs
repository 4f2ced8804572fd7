using Obmevia.War3Share.W3gParser;
using Xunit;

namespace War3Share.Tests
{
    // Typing and the hero/skill ties are protected; they are tested through the parser.
    public class MeleeItemHandlerTests
    {
        [Fact]
        public void NamesStandardIdsInChinese()
        {
            var handler = new MeleeItemHandler();

            Assert.Equal("步兵", handler.GetItemName("hfoo"));
            Assert.Equal("大魔法师", handler.GetItemName("Hamg"));
            Assert.Equal("暴风雪", handler.GetItemName("AHbz"));
            Assert.Equal("国王祭坛", handler.GetItemName("halt"));
            Assert.Equal("主城", handler.GetItemName("hkee"));
            Assert.Equal("钢铁铸剑", handler.GetItemName("Rhme"));
            Assert.Equal("攻击之爪+12", handler.GetItemName("ratc"));
        }

        [Fact]
        public void UnknownIdIsItsOwnName()
        {
            Assert.Equal("A0LB", new MeleeItemHandler().GetItemName("A0LB"));
        }
    }
}
