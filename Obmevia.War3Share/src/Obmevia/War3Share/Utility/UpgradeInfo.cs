using System;
using System.Collections.Generic;

namespace Obmevia.War3Share.Utility
{
    /// <summary>
    /// An update manifest: the new version and the files it brings.
    /// </summary>
    public class UpgradeInfo
    {
        private readonly List<string> features = new List<string>();
        private readonly List<UpgradeFile> files = new List<UpgradeFile>();

        public Version Version { get; set; }

        public DateTime ReleaseTime { get; set; }

        public string Description { get; set; }

        public List<string> Features
        {
            get { return this.features; }
        }

        public List<UpgradeFile> Files
        {
            get { return this.files; }
        }
    }

    /// <summary>
    /// One file of an update: its name in the program folder, its version, size and download url.
    /// </summary>
    public class UpgradeFile
    {
        public string Name { get; set; }

        public Version Version { get; set; }

        public int Size { get; set; }

        public string Url { get; set; }
    }
}
