/*
 * Watches the replay subfolder of the configured game path for new .w3g files while auto-save or
 * auto-rename is on. A change to either setting or to the path re-runs RefreshStatus, which
 * creates, re-points or pauses the FileSystemWatcher. For each created file, the handler waits
 * until it can open the file exclusively and then parses it. It saves the replay and notifies
 * listeners when auto-save is on, and renames the file when it is LastReplay.w3g and auto-rename
 * is on. Errors while waiting or processing are logged, not thrown.
 */
using System;
using System.IO;
using System.Security;
using System.Threading;

using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Exceptions;
using Obmevia.War3Share.W3gParser;


namespace Obmevia.War3Share.Client
{
    class ReplayFileWatcher: IDisposable
    {
        private FileSystemWatcher watcher;
        public ReplayFileWatcher()
        {
            // Setup runs before the settings subscriptions, so the constructor throws
            // PermissionException if access to the replay folder is denied.
            RefreshStatus();
            ClientSettings.AutoRenameLastReplayChanged += new EventHandler(ClientSettings_AutoRenameLastReplayChanged);
            ClientSettings.AutoSaveReplayChanged += new EventHandler(ClientSettings_AutoSaveReplayChanged);
            ClientSettings.War3PathChanged += new EventHandler(ClientSettings_War3PathChanged);
        }

        private void RefreshStatus()
        {
            try 
	        {
                if (ClientSettings.AutoRenameLastReplay || ClientSettings.AutoSaveReplay )
                {
                    if (watcher == null)
                    {
                        watcher = new FileSystemWatcher();
                        // A missing replay folder is created first, because FileSystemWatcher.Path
                        // rejects a directory that doesn't exist.
                        string path = Path.Combine(ClientSettings.War3Path, "replay");
                        if (!Directory.Exists(path))
                            Directory.CreateDirectory(path);
                        watcher.Path = path;
                        watcher.Filter = "*.w3g";
                        // Only the Created event is handled, and NotifyFilters.FileName limits the
                        // watcher to name-level changes rather than content writes.
                        watcher.NotifyFilter = NotifyFilters.FileName;
                        watcher.Created += new FileSystemEventHandler(FileCreated);
                        watcher.EnableRaisingEvents = true;
                    }
                    else
                    {
                        watcher.EnableRaisingEvents = true;
                        // Re-points an existing watcher after a path change. This branch doesn't
                        // create the folder, so a missing folder raises ArgumentException, which
                        // is logged below.
                        watcher.Path = Path.Combine(ClientSettings.War3Path, "replay");
                    }
                }
                else if (watcher != null)
                {
                    // Turning both settings off only pauses events; the watcher object is kept and
                    // reused when a setting is turned back on.
                    watcher.EnableRaisingEvents = false;
                }
	        }
            catch (UnauthorizedAccessException ex)
            {
                throw new PermissionException("启动录像文件监视", ex);
            }
            catch (ArgumentException ex)
            {
                Logger.Instance.Exception(ex);
            }
        }

        private void ClientSettings_AutoRenameLastReplayChanged(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        private void ClientSettings_AutoSaveReplayChanged(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        private void ClientSettings_War3PathChanged(object sender, EventArgs e)
        {
            RefreshStatus();
        }

        private void FileCreated(object sender, FileSystemEventArgs e)
        {
            // The settings are checked again because events already queued can still arrive after
            // the watcher has been paused.
            if (!ClientSettings.AutoSaveReplay && !ClientSettings.AutoRenameLastReplay)
                return;
            try
            {
                int count = 0;
                // Polls every 100 ms while another process still holds the file. It gives up
                // silently after 21 sleeps (about two seconds) or as soon as the file has
                // vanished.
                while (!IsFileReady(e.FullPath))
                {
                    if (count > 20)
                        return;
                    if (!File.Exists(e.FullPath))
                        return;
                    Thread.Sleep(100);
                    count++;
                }
            }
            catch (IOException ex)
            {
                Logger.Instance.Exception(ex);
                return; 
            }
            catch (ArgumentException ex)
            {
                Logger.Instance.Exception(ex);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance.Exception(ex);
                return; 
            }
            catch (SecurityException ex)
            {
                Logger.Instance.Exception(ex);
                return;
            }

            try
            {
                ReplayParser parser = new ReplayParser(e.FullPath);
                Replay replay = parser.Parse();
                // When the setting is on, games shorter than three minutes are skipped entirely:
                // they are neither saved nor renamed.
                if (ClientSettings.IgnoreShortReplays && replay.GameLength < new TimeSpan(0, 3, 0))
                {
                    return;
                }

                if (ClientSettings.AutoSaveReplay)
                {
                    // Listeners are notified only when SaveReplay returns true.
                    if (DataProvider.Instance.SaveReplay(replay))
                        PostOffice.NotifyReplaySaved(replay);
                }
                string filename = Path.GetFileName(e.FullPath);
                // Only a file named LastReplay.w3g, in any letter case, is renamed, using the
                // rename options as currently stored.
                if (string.Equals(filename, "LastReplay.w3g", StringComparison.OrdinalIgnoreCase) && ClientSettings.AutoRenameLastReplay)
                {
                    RenameOptions options = RenameOptions.GetOptions();
                    options.RenameFile(e.FullPath);
                }
            }
            catch (W3gParserException ex)
            {
                Logger.Instance.Exception(ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance.Exception(ex);
            }
            catch (ContractBrokenException ex)
            {
                Logger.Instance.Exception(ex);
            }
            catch (IOException ex)
            {
                Logger.Instance.Exception(ex);
            }
        }

        /// <summary>
        /// Returns true only if the file can be opened for read and write with no sharing, meaning
        /// no other process holds it. A missing file also gives false, because
        /// FileNotFoundException is an IOException, and the caller's existence check then ends the
        /// wait.
        /// </summary>
        private static bool IsFileReady(string filename)
        {
            FileInfo fi = new FileInfo(filename);
            try
            {
                FileStream stream = fi.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                stream.Close();
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }

        public override string ToString()
        {
            return "录像目录监视模块";
        }

        #region IDisposable 成员

        /// <summary>
        /// Releases the watcher, if one was ever created, which stops further Created events.
        /// </summary>
        public void Dispose()
        {
            if (watcher != null)
            {
                watcher.Dispose();
            }

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
