namespace Obmevia.War3Share.W3xParser
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Security;

    using MpqReader;

    /// <summary>
    /// This is a object for managing map files.
    /// </summary>
    /// <remarks>
    /// This object reads maps in memory while not on disk.
    /// </remarks>
    public class Map
    {
        private string name;
        private int version;
        private int editorVersion;
        private long size;
        private byte[] data;
        private string author;
        private string description;
        private string playersRecommended;
        private Image miniImage;
        private Dictionary<int, long> hashes;

        /// <summary>
        /// Name of the map
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Size of the map (file size on disk).
        /// </summary>
        /// <value>
        /// The size of the map.
        /// </value>
        public long Size
        {
            get { return size; }
            set { size = value; }
        }

        /// <summary>
        /// Gets the data of the map file.
        /// </summary>
        public byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// Sets the data of the map file.
        /// </summary>
        /// <param name="data">The data.</param>
        public void SetData(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Author of the map.
        /// </summary>
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        /// <summary>
        /// Description of the map.
        /// </summary>
        /// <value>
        /// The description of the map.
        /// </value>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets or sets the recommended players of the map.
        /// </summary>
        /// <value>
        /// The recommended players of the map.
        /// </value>
        public string PlayersRecommended
        {
            get { return playersRecommended; }
            set { playersRecommended = value; }
        }

        /// <summary>
        /// Gets or sets the version of the map.
        /// </summary>
        /// <value>
        /// A integer indicates the version of the map, 25 for example. Do not cast to short.
        /// </value>
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets the version of the editor.
        /// </summary>
        /// <value>
        /// A integer indicates the version of the editor, 6031 for example. Do not cast to short.
        /// </value>
        public int EditorVersion
        {
            get { return editorVersion; }
            set { editorVersion = value; }
        }

        /// <summary>
        /// Gets the mini image of the map.
        /// </summary>
        public Image MiniImage
        {
            get
            {
                // Load fills this field from the archive. Maps built from explicit values decode
                // it from the data here on first access. If that returns null, every later access
                // decodes again.
                if (miniImage == null)
                {
                    miniImage = GetMiniImage();
                }

                return miniImage;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Map"/> class.
        /// </summary>
        /// <param name="author">The author.</param>
        /// <param name="version">The version.</param>
        /// <param name="editorVersion">The editor version.</param>
        /// <param name="data">The data.</param>
        /// <param name="description">The description.</param>
        /// <param name="name">The name.</param>
        /// <param name="playersRecommended">The players recommended.</param>
        /// <param name="size">The size.</param>
        public Map(string author, int version, int editorVersion, byte[] data, string description, string name, string playersRecommended, long size)
        {
            // This constructor parses nothing, so the caller must supply data that agrees with the
            // other values.
            Contract.Assert("data != null", data != null);

            this.author = author;
            this.version = version;
            this.editorVersion = editorVersion;
            this.data = data;
            this.description = description;
            this.name = name;
            this.playersRecommended = playersRecommended;
            this.size = size;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Map"/> class.
        /// </summary>
        /// <param name="file">Path of the map file.</param>
        /// <exception cref="IOException">I/O error.</exception>
        /// <exception cref="SecurityException">Caller does not have the required permission.</exception>
        /// <exception cref="UnauthorizedAccessException">Access was denied by the operating system for the specified file path.</exception>
        /// <exception cref="MpqParserException"></exception>
        /// <exception cref="ContractBrokenException"></exception>
        public Map(string file)
        {
            Load(file);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Map"/> class.
        /// </summary>
        /// <param name="stream">The stream of the map file.</param>
        /// <exception cref="MpqParserException"></exception>
        /// <exception cref="ContractBrokenException"></exception>
        public Map(Stream stream)
        {
            Load(stream);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Map"/> class.
        /// </summary>
        /// <param name="data">The data bytes of the map file.</param>
        /// <exception cref="MpqParserException"></exception>
        /// <exception cref="ContractBrokenException"></exception>
        public Map(byte[] data)
        {
            Load(data);
        }

        private void Load(Stream stream)
        {
            Contract.Assert("stream != null", stream != null);
            // A seekable stream is required because Length is read and the position is rewound
            // before the bytes are copied.
            Contract.Assert("stream.CanSeek", stream.CanSeek);

            MpqArchive mpq = new MpqArchive(stream);

            Size = stream.Length;

            // read w3i
            using (BinaryReader br = new BinaryReader(mpq.OpenFile("war3map.w3i")))
            {
                // The first four bytes are skipped. The version numbers and the four strings must
                // be read in exactly this order.
                br.ReadBytes(4);
                Version = br.ReadInt32();
                EditorVersion = br.ReadInt32();
                Name = BinaryHelper.ReadSZString(br);
                Author = BinaryHelper.ReadSZString(br);
                Description = BinaryHelper.ReadSZString(br);
                PlayersRecommended = BinaryHelper.ReadSZString(br);
            }

            // The string table is only opened when at least one field refers to it. Maps whose
            // text is stored inline never read it.
            if (TriggerStrings.IsTriggerString(Name) ||
                TriggerStrings.IsTriggerString(Author) ||
                TriggerStrings.IsTriggerString(Description) ||
                TriggerStrings.IsTriggerString(PlayersRecommended))
            {
                // read wts if needed
                using (MpqStream wts = mpq.OpenFile("war3map.wts"))
                {
                    TriggerStrings strings = TriggerStrings.Parse(wts);

                    // Every field is passed through the table, including ones that did not match a
                    // reference.
                    Name = strings.GetString(Name);
                    Author = strings.GetString(Author);
                    Description = strings.GetString(Description);
                    PlayersRecommended = strings.GetString(PlayersRecommended);
                }
            }

            // load mini image
            miniImage = BlpImageHandler.FromMapMpq(mpq);

            // Parsing the archive has moved the stream position. Rewinding makes the stored bytes
            // start at the archive's first byte.
            stream.Position = 0;

            SetData(BinaryHelper.ReadToEnd(stream));
        }

        private void Load(string file)
        {
            Contract.Assert("!string.IsNullOrEmpty(file)", !string.IsNullOrEmpty(file));

            // The file is opened read-only and closed after Load, because the map keeps its own
            // copy of the bytes.
            using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
            {
                Load(fs);
            }
        }

        private void Load(byte[] buffer)
        {
            Contract.Assert("buffer != null", buffer != null);

            // A MemoryStream over the buffer is seekable, which meets Load's precondition.
            using (MemoryStream ms = new MemoryStream(buffer))
            {
                ms.Position = 0;
                Load(ms);
            }
        }

        /// <summary>
        /// Parses the specified map file.
        /// </summary>
        /// <param name="file">The map file.</param>
        /// <returns>
        /// Map object if succeed; otherwise null.
        /// </returns>
        public static Map Parse(string file)
        {
            // Only the listed exception types become null. Any other exception still propagates to
            // the caller.
            try
            {
                return new Map(file);
            }
            catch (IOException)
            {
                return null;
            }
            catch (SecurityException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
            catch (MpqParserException)
            {
                return null;
            }
            catch (ContractBrokenException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the checksum of this map valid in the specified game version.
        /// </summary>
        /// <param name="gameversion">The game version.</param>
        /// <returns>
        /// A long number for checksum
        ///	if succeed; otherwise -1.
        /// </returns>
        public long GetHash(int gameversion)
        {
            // The table is built on first use for every known version and then reused. Later calls
            // to SetData do not rebuild it.
            if (hashes == null)
            {
                ComputeHashes();
            }

            long hash = -1;
            // The loop treats the keys as ascending and keeps the hash of the greatest version not
            // above gameversion. With keys 10, 20 and 30, a gameversion of 25 gives the hash for
            // 20, 30 or more gives the hash for 30, and 5 gives -1.
            foreach (int ver in hashes.Keys)
            {
                if (gameversion < ver)
                {
                    break;
                }

                hash = hashes[ver];
            }

            return hash;
        }

        /// <summary>
        /// Computes the hashes.
        /// </summary>
        public Dictionary<int, long> ComputeHashes()
        {
            // Checksums come from the current data bytes, so data must be set before the first
            // call.
            if (hashes == null)
            {
                hashes = new Dictionary<int, long>();

                MapHashGenerator hg = new MapHashGenerator(data);

                foreach (int ver in MapHashVersion.GetVersions())
                {
                    hashes.Add(ver, hg.GetChecksum(ver));
                }
            }

            return hashes;
        }

        /// <summary>
        /// Gets the mini image.
        /// </summary>
        /// <returns></returns>
        private Image GetMiniImage()
        {
            return BlpImageHandler.FromMap(data);
        }
    }
}
