/*
 * Possible outcomes of a player or team; Unknown means still undecided.
 */
namespace Obmevia.War3Share.W3gParser
{
    public enum PlayResult
    {
        Unknown,
        Winner,
        Loser,
    }
}
