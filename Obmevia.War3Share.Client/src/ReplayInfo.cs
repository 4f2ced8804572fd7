/*
 * Base for one entry of the replay list. Subclasses fill the internal fields and supply loading,
 * the file path, deleting and renaming. The saved and watched states are looked up by hash through
 * ReplayStatus each time they are read.
 */
using System;
using System.Collections.Generic;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// 录像列表中的一项: 磁盘上的录像文件或收藏的录像。
    /// </summary>
    internal abstract class ReplayInfo
    {
        /// <summary>
        /// Key used for the ReplayStatus lookups.
        /// </summary>
        internal long hash;
        internal bool isFile;
        internal TimeSpan length;
        internal MapInfo map;
        internal string name;
        internal DateTime time;
        internal int version;
        private Dictionary<string, string> customData = new Dictionary<string, string>();

        /// <summary>
        /// Subclasses decide how the Replay is produced; nothing here keeps it.
        /// </summary>
        public abstract Replay GetReplay();

        public abstract string GetFilePath();

        internal abstract void Delete();

        /// <summary>
        /// newName is the name without extension.
        /// </summary>
        internal abstract void RenameTo(string newName);

        internal void UpdateCustomData(Dictionary<string, string> customData)
        {
            // The dictionary is stored, not copied, so later changes by the caller show through
            // CustomData. Null becomes an empty dictionary, so CustomData never returns null.
            this.customData = customData ?? new Dictionary<string, string>();
        }

        public long Hash
        {
            get { return this.hash; }
        }

        public bool IsFile
        {
            get { return this.isFile; }
        }

        public bool IsSaved
        {
            // Asks the data provider on every read rather than caching the answer.
            get { return ReplayStatus.IsSaved(this.hash); }
        }

        public bool IsWatched
        {
            get { return ReplayStatus.IsWatched(this.hash); }
        }

        public MapInfo Map
        {
            get { return this.map; }
        }

        public int Version
        {
            get { return this.version; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public TimeSpan Length
        {
            get { return this.length; }
        }

        /// <summary>
        /// 收藏的时间, 或文件的修改时间
        /// </summary>
        public DateTime Time
        {
            get { return this.time; }
        }

        /// <summary>
        /// 备注信息 (Rating, Tags, Event, Description...)
        /// </summary>
        public Dictionary<string, string> CustomData
        {
            get { return this.customData; }
        }
    }
}
