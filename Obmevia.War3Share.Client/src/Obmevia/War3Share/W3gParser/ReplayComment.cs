/*
 * Plain record of remarks on a replay: a hash, a rating, a note, tags, a save time and an events
 * string. It has no behavior of its own, and the class is marked Obsolete.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.W3gParser
{
    [Obsolete]
    class ReplayComment
    {
        long hash;
        public long Hash
        {
            get { return hash; }
            set { hash = value; }
        }

        /// <summary>
        /// A new instance starts with a rating of 1, not 0.
        /// </summary>
        int rating = 1;
        public int Rating
        {
            get { return rating; }
            set { rating = value; }
        }

        private string note;
        public string Note
        {
            get { return note; }
            set { note = value; }
        }

        /// <summary>
        /// Tags has no setter: callers change the one list in place, and it is never null.
        /// </summary>
        readonly List<string> tags = new List<string>();
        public List<string> Tags
        {
            get { return tags; }
        }

        private DateTime saveTime;
        public DateTime SaveTime
        {
            get { return saveTime; }
            set { saveTime = value; }
        }

        private string events;
        public string Events
        {
            get { return events; }
            set { events = value; }
        }
    }
}
