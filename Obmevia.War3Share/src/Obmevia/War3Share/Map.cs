/*
 * Loads a map from an MPQ archive given as a path, stream or byte array. The "war3map.w3i" entry
 * supplies two version numbers and four text fields, which are resolved through "war3map.wts" when
 * any is a trigger string. The whole archive is kept in Data. Per-version hashes, and the minimap
 * when Load left it null, are computed lazily from Data, so Load must run before GetHash,
 * GetHashes or MiniImage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Obmevia.War3Share.W3xParser;
using Obmevia.War3Share.Components.W3xParser.W3xParser;
using BlpImageHandler = Obmevia.War3Share.W3xParser.BlpImageHandler;
using System.Drawing;

namespace Obmevia.War3Share
{
    public class Map
    {
        string name;
        int version;
        int editorVersion;
        long size;
        byte[] data;
        string author;
        string description;
        string playersRecommended;
        Image miniImage = null;

        /// <summary>
        /// Maps each game version to the map's checksum for it; filled once by GetHashes and then
        /// reused.
        /// </summary>
        Dictionary<int, long> hashes;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public long Size
        {
            get { return size; }
            set { size = value; }
        }

        public byte[] Data
        {
            get { return data; }
            set { data = value; }
        }

        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string PlayersRecommended
        {
            get { return playersRecommended; }
            set { playersRecommended = value; }
        }

        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        public int EditorVersion
        {
            get { return editorVersion; }
            set { editorVersion = value; }
        }

        /// <summary>
        /// A null result is retried on every access, since only a non-null image is kept.
        /// </summary>
        public Image MiniImage
        {
            get
            {
                if (miniImage == null)
                {
                    miniImage = GetMiniImage();
                }
                return miniImage;
            }
        }

        public Map()
        {
        }
        public Map(string file)
        {
            Load(file);
        }

        public Map(Stream stream)
        {
            Load(stream);
        }

        public Map(byte[] data)
        {
            Load(data);
        }

        /// <summary>
        /// The stream must be seekable, because its Length is read and its Position is reset at the
        /// end.
        /// </summary>
        public void Load(Stream stream)
        {
            MpqReader.MpqArchive mpq = new MpqReader.MpqArchive(stream);
            this.Size = stream.Length;
            using (BinaryReader r = new BinaryReader(mpq.OpenFile("war3map.w3i")))
            {
                // Skips the four bytes that come before the version field.
                r.ReadBytes(4);
                this.Version = r.ReadInt32();
                this.EditorVersion = r.ReadInt32();
                // The four strings are read in this fixed order, which the entry's layout needs.
                this.Name = BinaryHelper.ReadSZString(r);
                this.Author = BinaryHelper.ReadSZString(r);
                this.Description = BinaryHelper.ReadSZString(r);
                this.PlayersRecommended = BinaryHelper.ReadSZString(r);
            }
            // The strings file is opened only when at least one field is a trigger string, and
            // then all four fields are passed through it.
            if (TriggerStrings.IsTriggerString(Name)
                || TriggerStrings.IsTriggerString(Author)
                || TriggerStrings.IsTriggerString(Description)
                || TriggerStrings.IsTriggerString(PlayersRecommended))
            {
                using (MpqReader.MpqStream wts = mpq.OpenFile("war3map.wts"))
                {
                    TriggerStrings strings = TriggerStrings.Parse(wts);
                    this.Name = strings.GetString(Name);
                    this.Author = strings.GetString(Author);
                    this.Description = strings.GetString(Description);
                    this.PlayersRecommended = strings.GetString(PlayersRecommended);
                }
            }
            this.miniImage = BlpImageHandler.FromMapMpq(mpq);

            // The archive reads above move the position, so the stream is rewound to take Data
            // from its first byte.
            stream.Position = 0;
            this.Data = BinaryHelper.ReadToEnd(stream);
        }

        public void Load(string file)
        {
            // The file is opened read-only and closed as soon as Load returns.
            using (FileStream f = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                Load(f);
            }
        }

        public void Load(byte[] buffer)
        {
            using (MemoryStream f = new MemoryStream(buffer))
            {
                f.Position = 0;
                Load(f);
            }
        }

        /// <summary>
        /// Any failure while loading, such as a missing file or a missing info entry, gives null
        /// instead of an exception.
        /// </summary>
        public static Map Parse(string file)
        {
            try
            {
                return new Map(file);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Walks the table keeping the hash of the last key not above gameversion. With keys 10,
        /// 20, 30 and gameversion 25, it takes 10's and then 20's hash and stops at 30. It returns
        /// -1 when gameversion is below the first key.
        /// </summary>
        public long GetHash(int gameversion)
        {
            if (hashes == null)
            {
                GetHashes();
            }
            long hash = -1;
            foreach (int key in hashes.Keys)
            {
                if (gameversion < key)
                {
                    break;
                }
                hash = hashes[key];
            }
            return hash;
        }

        /// <summary>
        /// Computes one checksum per version from Data on the first call. The cached dictionary
        /// itself is returned, so a caller's edits change what GetHash sees, and a repeated version
        /// would make Add throw.
        /// </summary>
        public Dictionary<int, long> GetHashes()
        {
            if (hashes == null)
            {
                hashes = new Dictionary<int, long>();
                MapHashGenerator generator = new MapHashGenerator(data);
                foreach (int version in MapHashVersion.GetVersions())
                {
                    hashes.Add(version, generator.GetChecksum(version));
                }
            }
            return hashes;
        }

        /// <summary>
        /// Decodes from the stored archive bytes rather than from the source that was loaded.
        /// </summary>
        private Image GetMiniImage()
        {
            return BlpImageHandler.FromMap(data);
        }
    }
}
