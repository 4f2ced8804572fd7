/*
 * Counts how many of each unit or building name a player ordered. Order adds the multiplier per
 * order, but skips a repeat of the last counted name within actionDelay, except for a fixed set of
 * names that always count. Cancel subtracts the multiplier again. The indexer returns 0 for names
 * never ordered.
 */
using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    public class Units
    {
        /// <summary>
        /// The amount each counted order adds and each cancel subtracts; it starts at 1.
        /// </summary>
        internal short Multiplier
        {
            get { return this.multiplier; }
            set { this.multiplier = value; }
        }

        private readonly Dictionary<string, short> units = new Dictionary<string, short>();

        private short multiplier = 1;

        /// <summary>
        /// Repeat window in the same time units as OrderItem.Time.
        /// </summary>
        private static readonly int actionDelay = 500;

        private OrderItem lastItem;

        /// <summary>
        /// Returns the item when it was counted and null when it was dropped as a repeat.
        /// </summary>
        internal OrderItem Order(OrderItem item)
        {
            if (ShouldCount(item))
            {
                if (this.units.ContainsKey(item.Name))
                {
                    this.units[item.Name] += this.multiplier;
                }
                else
                {
                    this.units.Add(item.Name, this.multiplier);
                }
                // Only counted orders update lastItem, so repeats are measured from the last
                // counted one. Orders of one name at 0, 300 and 600 count at 0 and 600 and drop
                // 300.
                this.lastItem = item;
                return item;
            }
            else
            {
                return null;
            }
        }

        private bool ShouldCount(OrderItem item)
        {
            // A different name, a first order, or a gap over actionDelay counts. The listed names
            // count even when repeated quickly.
            return (this.lastItem == null)
                || (this.lastItem.Name != item.Name)
                || (item.Time - this.lastItem.Time > actionDelay)
                || (item.Name == "hpea")
                || (item.Name == "opeo")
                || (item.Name == "ewsp")
                || (item.Name == "uaco")
                || (item.Name == "hgtw")
                || (item.Name == "hatw")
                || (item.Name == "uzg1")
                || (item.Name == "uzg2");
        }

        /// <summary>
        /// Unknown names are ignored; for known names the count can drop to zero or below.
        /// </summary>
        internal void Cancel(OrderItem item)
        {
            if (this.units.ContainsKey(item.Name))
            {
                this.units[item.Name] -= this.multiplier;
            }
        }

        /// <summary>
        /// Lazily yields the dictionary keys, so changing the counts while enumerating throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<string> Names
        {
            get
            {
                foreach (var name in this.units.Keys)
                {
                    yield return name;
                }
            }
        }

        public int this[string name]
        {
            get
            {
                if (this.units.ContainsKey(name))
                {
                    return this.units[name];
                }
                else
                {
                    return 0;
                }
            }
        }
    }
}
