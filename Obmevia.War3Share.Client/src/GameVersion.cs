/*
 * Maps the file build number of the installed game.dll to a replay version number, using a fixed
 * table ordered newest first. It also installs a patch zip over the game directory. Patch zips are
 * looked up by version in a local folder. Installing a patch finds the folder inside the zip that
 * holds game.dll, then copies that folder's contents into ClientSettings.War3Path, skipping any
 * entry that would land outside that directory.
 */
using System;
using System.IO;

using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Exceptions;
using ICSharpCode.SharpZipLib.Zip;
using System.Diagnostics;
using System.Windows.Forms;

namespace Obmevia.War3Share.Client
{
    /// <summary>
    /// A class that presents a game version.
    /// </summary>
    /// <remarks>
    /// the default implementation relies on this innformation:
    ///	 5926	1.16	2004.7.4	6.09	2004.5.14
    ///	 5988	1.17	2004.11.1	6.10	2004.9.30
    ///	 6030	1.18	2005.1.4	6.11	2004.12.22
    ///	 6046	1.191	2005.3.8	6.11	2004.12.22
    ///	 6074	1.20	2005.9.30	6.13	2005.9.9
    ///  6263	1.21	2007.11.3	6.18	2007.8.29	官方1.21 2007/11/05
    /// </remarks>
    public class GameVersion
    {
        /// <summary>
        /// Pairs of (replay version, game.dll build), sorted by build in strictly descending order.
        /// War3Version depends on that order: it takes its range check from the first and last
        /// entries and its interval search from neighbouring entries.
        /// </summary>
        private static readonly GameVersion[] gameVersions = new GameVersion[]{
                new GameVersion(21, 6263),
                new GameVersion(20, 6074),
                new GameVersion(19, 6046),
                new GameVersion(18, 6030),
                new GameVersion(17, 5988),
                new GameVersion(16, 5926),
                new GameVersion(15, 5917),
            };

        private readonly int fileVersion;
        private readonly int repVersion;

        /// <summary>
        /// The first argument is the replay version and the second is the game.dll build number,
        /// which is the reverse of the field declaration order.
        /// </summary>
        public GameVersion(int rep, int file)
        {
            this.repVersion = rep;
            this.fileVersion = file;
        }

        public int RepVersion
        {
            get
            {
                return this.repVersion;
            }
        }

        public int FileVersion
        {
            get
            {
                return this.fileVersion;
            }
        }

        /// <summary>
        /// Reads the private part of game.dll's file version as its build number. It returns -1
        /// when the build is outside 5917..6263 or no entry matches. A missing game.dll raises
        /// PathSettingException, so callers see a path problem rather than an unknown version.
        /// </summary>
        public static int War3Version
        {
            get
            {
                try
                {
                    FileVersionInfo ver = FileVersionInfo.GetVersionInfo(Path.Combine(ClientSettings.War3Path, "game.dll"));
                    int v = ver.FilePrivatePart;
                    // Builds newer than the first entry or older than the last are rejected before
                    // the search, so the loop only has to handle builds inside the table's range.
                    if (v > gameVersions[0].FileVersion || v < gameVersions[gameVersions.Length - 1].FileVersion)
                    {
                        return -1;
                    }
                    for (int i = 0; i < gameVersions.Length; ++i)
                    {
                        GameVersion gv = gameVersions[i];
                        if (gv.fileVersion == v)
                        {
                            return gv.repVersion;
                        }
                        if (i != gameVersions.Length - 1)
                        {
                            GameVersion nextVersion = gameVersions[i + 1];
                            // A build between two entries counts as the newer one. For build 6050,
                            // index 1 has 6074 > 6050 and the next entry 6046 < 6050, so the
                            // result is 20.
                            if (gv.fileVersion > v && nextVersion.fileVersion < v)
                            {
                                return gv.repVersion;
                            }
                        }
                    }
                    return -1;
                }
                catch (FileNotFoundException)
                {
                    throw new PathSettingException(Path.Combine(ClientSettings.War3Path, "game.dll"));
                }
            }
        }

        /// <summary>
        /// The bounds 15 and 21 match the oldest and newest replay versions in the table.
        /// </summary>
        public static bool IsSupportedVersion(int version) {
            return version >= 15 && version <= 21;
        }

        /// <summary>
        /// Creates the local patches folder when it is missing. For version 20 it prefers "120.zip"
        /// and falls back to "1.20.zip". The fallback path is returned even when that file does not
        /// exist either, so callers must still test File.Exists.
        /// </summary>
        public static string GetPatchPath(int version) {
            string startPath = Application.StartupPath;
            string localPath = Path.Combine(startPath, "local\\patches");
            if (!Directory.Exists(localPath)) {
                Directory.CreateDirectory(localPath);
            }
            string patchFileName = Path.Combine(localPath, "1" + version + ".zip");
            if (!File.Exists(patchFileName)) {
                patchFileName = Path.Combine(localPath, "1." + version + ".zip");
            }
            return patchFileName;
        }

        /// <summary>
        /// Returns false when no patch zip is present or when applying it throws. An exception is
        /// both logged and shown to the user in a message box, and it is not rethrown.
        /// </summary>
        public static bool SetupGameVersion(int version) {
            string file = GetPatchPath(version);
            if (File.Exists(file)) {
                Logger.Instance.Info("applying patch {0}", GetPatchPath(version));
                try {
                    return SetupGameVersion(file);
                } catch (Exception ex) {
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when no entry is named exactly game.dll. ZipInputStream reads forward
        /// only, so the archive is opened a second time to extract everything under the found
        /// folder. When game.dll sits at the archive root, the prefix is empty and every entry is
        /// extracted.
        /// </summary>
        private static bool SetupGameVersion(string file)
        {
            string prefix = null;
            using (ZipInputStream zib = new ZipInputStream(File.OpenRead(file)))
            {
                ZipEntry entry;
                while ((entry = zib.GetNextEntry()) != null)
                {
                    if (entry.IsFile)
                    {
                        if (entry.Name.EndsWith("game.dll", StringComparison.OrdinalIgnoreCase))
                        {
                            string name = Path.GetFileName(entry.Name);
                            if (string.Equals("game.dll", name, StringComparison.OrdinalIgnoreCase))
                            {
                                prefix = Path.GetDirectoryName(entry.Name);
                                break;
                            }
                        }
                    }
                }
            }

            // not found
            if (prefix == null)
            {
                return false;
            }

            using (ZipInputStream zib = new ZipInputStream(File.OpenRead(file)))
            {
                ZipEntry entry;
                while ((entry = zib.GetNextEntry()) != null)
                {
                    if (entry.Name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        int ignore = prefix.Length;
                        // The prefix's trailing separator is stripped as well. For the prefix
                        // "patch120" (8 chars), 9 characters are removed, so "patch120/War3.mpq"
                        // becomes "War3.mpq".
                        if (ignore > 0) ignore += 1;
                        SetupEntry(entry, zib, ignore);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes one zip entry under the game directory. Before writing, the entry's name has its
        /// first ignoreCharsCount characters removed. Entries that resolve outside War3Path are
        /// silently skipped. Directory entries end with an empty file name, so for them only the
        /// folder is created.
        /// </summary>
        private static void SetupEntry(ZipEntry entry, ZipInputStream s, int ignoreCharsCount)
        {
            string fileName = entry.Name;
            fileName = fileName.Substring(ignoreCharsCount);
            fileName = Path.Combine(ClientSettings.War3Path, fileName);
            string basePath = Path.GetFullPath(Path.Combine(ClientSettings.War3Path, "."));
            // Comparing full paths catches names that escape the base through ".." segments.
            if (!IsInsideDirectory(basePath, Path.GetFullPath(fileName)))
            {
                return;
            }
            string directoryName = Path.GetDirectoryName(fileName);
            string entryFile = Path.GetFileName(fileName);
            // A directory shorter than War3Path cannot lie beneath it, so such entries are dropped
            // without writing.
            if (directoryName.Length >= ClientSettings.War3Path.Length)
            {
                if (!Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }
            }
            else
            {
                return;
            }

            if (entryFile != string.Empty)
            {
                using (FileStream streamWriter = File.Create(fileName))
                {
                    int size = 2048;
                    byte[] data = new byte[size];
                    // Copies the current entry's bytes in 2048-byte chunks until Read returns 0,
                    // which marks the end of that entry in the zip stream.
                    while (true)
                    {
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appending a separator to the base means "C:\War3" does not count as containing
        /// "C:\War3Old\x".
        /// </summary>
        private static bool IsInsideDirectory(string baseDir, string path)
        {
            string root = baseDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return path.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the replay versions in table order, newest first: 21, 20, 19, 18, 17, 16, 15.
        /// </summary>
        internal static int[] GetSupportedVersions()
        {
            int[] vs = new int[gameVersions.Length];
            for (int i = 0; i < gameVersions.Length; ++i)
            {
                vs[i] = gameVersions[i].repVersion;
            }
            return vs;
        }
    }
}
