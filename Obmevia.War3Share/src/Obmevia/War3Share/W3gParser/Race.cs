/*
 * Races a slot can hold; Random also covers unrecognized race flags.
 */
namespace Obmevia.War3Share.W3gParser
{
    public enum Race
    {
        Human,
        Orc,
        NightElf,
        Undead,
        Random,
    }
}
