using System.IO;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 磁盘上的一个录像文件(.w3g)。
    /// </summary>
    internal class FileReplayInfo : ReplayInfo
    {
        private string fileName;

        /// <summary>
        /// Parses the file; W3gParserException and IOException reach the caller.
        /// </summary>
        public FileReplayInfo(string fileName)
        {
            this.fileName = fileName;
            Replay replay = this.GetReplay();
            this.isFile = true;
            this.name = Path.GetFileNameWithoutExtension(fileName);
            this.time = File.GetLastWriteTime(fileName);
            this.length = replay.GameLength;
            this.map = replay.Map;
            this.version = replay.Version;
            this.UpdateCustomData(replay.CustomData);
        }

        public override Replay GetReplay()
        {
            // A file renamed or deleted since the list was filled gives no replay.
            if (!File.Exists(this.fileName))
            {
                return null;
            }
            // The cache is keyed by hash; a copy elsewhere or the name before a rename is parsed anew.
            Replay replay = this.hash == 0 ? null : ReplayCache.Get(this.hash);
            if (replay == null || replay.FileName != this.fileName)
            {
                replay = new ReplayParser(this.fileName).Parse();
                ReplayCache.Set(replay);
                this.hash = replay.Hash;
            }
            return replay;
        }

        public override string GetFilePath()
        {
            return this.fileName;
        }

        internal override void Delete()
        {
            File.Delete(this.fileName);
        }

        internal override void RenameTo(string newName)
        {
            string newFile = Path.Combine(Path.GetDirectoryName(this.fileName), newName + Path.GetExtension(this.fileName));
            File.Move(this.fileName, newFile);
            this.fileName = newFile;
            this.name = newName;
        }
    }
}
