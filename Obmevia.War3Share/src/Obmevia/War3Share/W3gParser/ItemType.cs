using System;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// Kinds of ids in a replay. Flags, so that a filter (ClientSettings.BuildOrderItemTypes) can
    /// hold several kinds.
    /// </summary>
    [Flags]
    public enum ItemType
    {
        None = 0,
        Unit = 0x01,
        Building = 0x02,
        Hero = 0x04,
        Item = 0x08,
        Research = 0x10,
        Upgrade = 0x20,
        Skill = 0x40,
        Ability = 0x80,
        HeroAbility = 0x100,
        AllItems = Unit | Building | Hero | Item | Research | Upgrade | Skill,
    }
}
