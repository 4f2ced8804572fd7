namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// Slot colors in slot record order. The names are KnownColor names, so Color.FromName takes
    /// them.
    /// </summary>
    public enum PlayerColor
    {
        Red,
        Blue,
        Teal,
        Purple,
        Yellow,
        Orange,
        Green,
        Pink,
        Gray,
        LightBlue,
        DarkGreen,
        Brown,
    }
}
