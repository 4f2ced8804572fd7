/*
 * Event data carrying one file name, which is supplied to the constructor and exposed read-only.
 */
using System;

namespace Obmevia.War3Share.Client
{
    class OpenFileEventArgs: EventArgs
    {
        private readonly string fileName;

        public string FileName
        {
            get { return fileName; }
        }

        public OpenFileEventArgs(string fileName)
        {
            this.fileName = fileName;
        }
    }
}
