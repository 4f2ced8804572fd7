namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// The game type byte of the replay's game record.
    /// </summary>
    public enum GameType
    {
        Unknown = 0x00,
        Ladder = 0x01,
        Custom = 0x09,
        Single = 0x1D,
        LadderTeam = 0x20,
    }
}
