/*
 * Game settings object; its constructor takes a flag array and stores nothing from it.
 */
namespace Obmevia.War3Share.W3gParser
{
    public class GameSettings
    {
        internal GameSettings(byte[] flags)
        {
        }
    }
}
