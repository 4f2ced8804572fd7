/*
 * Event data wrapping a parsed Replay; unlike the other event-args types here, its property can be
 * replaced after construction.
 */
using System;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client
{
    class ReplayEventArgs:EventArgs
    {
        private Replay replay;

        public ReplayEventArgs(Replay replay)
        {
            this.replay = replay;
        }

        public Replay Replay
        {
            get { return replay; }
            set { replay = value; }
        }
    }
}
