using System;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// One entry of a player's build order.
    /// </summary>
    public class OrderItem
    {
        internal string name;
        internal int time;
        internal ItemType type;
        internal bool isCancel;
        internal bool isRevive;

        /// <summary>
        /// The id of the unit, building, research, item or skill.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// In milliseconds.
        /// </summary>
        public int Time
        {
            get { return this.time; }
        }

        public ItemType Type
        {
            get { return this.type; }
        }

        public bool IsCancel
        {
            get { return this.isCancel; }
        }

        public bool IsRevive
        {
            get { return this.isRevive; }
        }

        public TimeSpan GetTime()
        {
            return new TimeSpan(0, 0, 0, 0, this.time);
        }
    }
}
