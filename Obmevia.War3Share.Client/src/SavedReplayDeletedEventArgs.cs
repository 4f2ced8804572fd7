/*
 * Event data carrying one long hash value, which is fixed at construction and read-only afterward.
 */
using System;

namespace Obmevia.War3Share.Client
{
    class SavedReplayDeletedEventArgs:EventArgs
    {
        private long hash;

        public SavedReplayDeletedEventArgs(long hash)
        {
            this.hash = hash;
        }

        public long Hash
        {
            get { return hash; }
        }
    }
}
