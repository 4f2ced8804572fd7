/*
 * Event data holding a list of ReplayInfo entries; the list reference is stored as given and is
 * readable only within the assembly.
 */
using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.Client
{
    class ReplayInfosEventArgs:EventArgs
    {
        private List<ReplayInfo> data;

        public ReplayInfosEventArgs(List<ReplayInfo> data)
        {
            this.data = data;
        }

        internal List<ReplayInfo> Data
        {
            get { return data; }
        }
    }
}
