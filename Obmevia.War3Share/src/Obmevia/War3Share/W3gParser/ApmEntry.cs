using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// The actions of one window of the typed APM curve, counted per type.
    /// </summary>
    public class ApmEntry
    {
        private readonly int interval;
        private readonly Dictionary<ActionType, int> counts = new Dictionary<ActionType, int>();

        public ApmEntry(int interval)
        {
            this.interval = interval;
        }

        public void RecordAction(ActionType type)
        {
            int count;
            this.counts.TryGetValue(type, out count);
            this.counts[type] = count + 1;
        }

        /// <summary>
        /// Actions of the type in this window, as actions per minute.
        /// </summary>
        public float this[ActionType type]
        {
            get
            {
                int count;
                this.counts.TryGetValue(type, out count);
                return count * 1000f * 60 / this.interval;
            }
        }
    }
}
