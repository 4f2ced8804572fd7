/*
 * Holds one chat message as read-only properties over internal fields; ChatChannel lists the
 * audiences a message can be addressed to.
 */
namespace Obmevia.War3Share.W3gParser
{
    public enum ChatChannel
    {
        All,
        Allies,
        Observers,
        Private,
    }

    /// <summary>
    /// One chat message of the game.
    /// </summary>
    public class ChatInfo
    {
        /// <summary>
        /// Internal so that code in this assembly can fill them in, while outside code only reads
        /// them through the properties.
        /// </summary>
        internal Player player;
        internal int time;
        internal ChatChannel channel;
        internal string message;

        public Player Player
        {
            get { return this.player; }
        }

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int Time
        {
            get { return this.time; }
        }

        public ChatChannel Channel
        {
            get { return this.channel; }
        }

        public string Message
        {
            get { return this.message; }
        }
    }
}
