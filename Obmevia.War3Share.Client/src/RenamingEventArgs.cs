/*
 * Carries the path of the replay file about to be renamed to handlers of the renaming event.
 */
using System;

namespace Obmevia.War3Share.Client
{
    internal class RenamingEventArgs : EventArgs
    {
        private string fileName;

        public string FileName
        {
            get { return fileName; }
        }

        public RenamingEventArgs(string fileName)
        {
            this.fileName = fileName;
        }
    }
}
