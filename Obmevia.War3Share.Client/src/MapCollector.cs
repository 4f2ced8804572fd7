/*
 * Finds every .w3m and .w3x file in a directory tree and parses each one into a map, skipping
 * files whose parse returns null. The results are produced lazily, one map per step of the
 * enumeration.
 */
using System.Collections.Generic;
using System.IO;
using Obmevia.War3Share.W3xParser;

namespace Obmevia.War3Share.Client {
    using Map = Obmevia.War3Share.W3xParser.Map;
    internal class MapCollector {
        readonly string directory;
        public MapCollector(string dir) {
            Contract.Assert("!string.IsNullOrEmpty(dir)", !string.IsNullOrEmpty(dir));
            Contract.Assert("Directory.Exists(dir)", Directory.Exists(dir));
            this.directory = dir;
        }

        /// <summary>
        /// The directory is read only when enumeration starts, and both file lists are gathered
        /// before any parsing. All .w3m files come before .w3x files. A directory removed after
        /// construction yields nothing.
        /// </summary>
        public IEnumerable<Map> GetMaps() {
            DirectoryInfo dirinfo = new DirectoryInfo(directory);
            if (dirinfo.Exists) {
                List<FileInfo> files = new List<FileInfo>();
                files.AddRange(dirinfo.GetFiles("*.w3m", SearchOption.AllDirectories));
                files.AddRange(dirinfo.GetFiles("*.w3x", SearchOption.AllDirectories));
                foreach (FileInfo fi in files) {
                    Logger.Instance.Info("parseing {0}", fi.FullName);
                    Map map = Map.Parse(fi.FullName);
                    if (map != null) {
                        yield return map;
                    }
                }
            }
        }
    }
}
