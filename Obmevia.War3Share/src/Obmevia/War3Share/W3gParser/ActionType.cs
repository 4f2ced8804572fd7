namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// The kinds of player actions that ActionDetails counts.
    /// </summary>
    public enum ActionType
    {
        HeroSkill,
        BasicSkill,
        ItemSkill,
        ChangeSelection,
        AssignGroup,
        SelectGroup,
        Build,
        Move,
        Rightclick,
        Keyboard,
        Other1,
        Other2,
        OtherObsolete,
    }
}
