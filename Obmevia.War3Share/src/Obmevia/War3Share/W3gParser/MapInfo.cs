namespace Obmevia.War3Share.W3gParser
{
    /// <summary>
    /// The map of a replay: its checksum and its path in the game folder.
    /// </summary>
    public class MapInfo
    {
        private readonly long hash;
        private readonly string path;

        public MapInfo(long hash, string path)
        {
            this.hash = hash;
            this.path = path;
        }

        public long Hash
        {
            get { return this.hash; }
        }

        public string Path
        {
            get { return this.path; }
        }

        /// <summary>
        /// "Maps\FrozenThrone\(2)EchoIsles.w3x" gives "(2)EchoIsles".
        /// </summary>
        public string GetName()
        {
            return System.IO.Path.GetFileNameWithoutExtension(this.path.Replace('\\', '/'));
        }
    }
}
