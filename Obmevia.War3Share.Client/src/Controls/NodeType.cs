/*
 * Kinds of location a node can stand for: shell places, a replays folder, drive types, folders and
 * favorites.
 */
using System.Windows.Forms;

namespace Obmevia.War3Share.Client.Controls
{
    internal enum NodeType
    {
        Desktop,
        MyComputer,
        MyDocuments,
        ReplaysFolder,
         Floppy,
         HardDisk,
         CD,
         Folder,
         Favorites
    }
}
