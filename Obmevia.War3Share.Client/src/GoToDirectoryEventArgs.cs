/*
 * Event data carrying one directory path, which is set at construction and read-only afterward.
 */
using System;

namespace Obmevia.War3Share.Client
{
    class GoToDirectoryEventArgs:EventArgs
    {
        private readonly string directory;

        public string Directory
        {
            get { return directory; }
        }
        public GoToDirectoryEventArgs(string dir)
        {
            directory = dir;
        }
    }
}
