/*
 * Starts the client. It reads parameters and settings and upgrades the database when the stored
 * version is below the data provider's. When online and the check interval has passed, it checks
 * for a program update. It then queues a background refresh of the map list, loads icons, starts
 * the replay folder watcher and runs the main window. A refused upgrade or an installed update
 * ends Main early after closing the logger. After the window closes, the watcher is disposed,
 * settings are saved, the game version is restored and the logger is closed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obmevia.War3Share.Client.AutoUpdate;
using Obmevia.War3Share.Client.BackgroundTasks;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Exceptions;
using Obmevia.War3Share.Client.Icons;

namespace Obmevia.War3Share.Client
{
    internal static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment for its dialogs and clipboard.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            // Must run before any window exists, so it comes ahead of the splash screen.
            Application.SetCompatibleTextRenderingDefault(false);
            // Parameters are loaded before AppParameters.Instance is read just below.
            AppParameters.Load(args);

            // A start at logon goes straight to the tray, without the splash.
            if (!AppParameters.Instance.Minimized)
                SplashScreen.ShowSplashScreen();

            SplashScreen.SetStatus("正在读取设置...");
            ClientSettings.Load();
            ClientSettings.InitializeNetworkStatus();

            if (ClientSettings.DBVersion < DataProvider.GetDbVersion())
            {
                SplashScreen.SetStatus("正在升级数据库...");
                using (UpgradeForm f = new UpgradeForm())
                {
                    f.ShowDialog();
                    // Without the upgrade the data cannot be used, so the program quits instead of
                    // running on the old database.
                    if (!f.OK)
                    {
                        Logger.Instance.Close();
                        return;
                    }
                }
            }

            // Both values are ticks of 100 ns; with an interval of one day, 864,000,000,000 ticks,
            // a check made at noon is repeated only by a start after noon the next day.
            if (!ClientSettings.OfflineMode
                && DateTime.Now.Ticks > ClientSettings.LastUpdateCheckTime + ClientSettings.UpdateCheckInterval)
            {
                SplashScreen.SetStatus("正在检查更新...");
                if (CheckUpdate())
                {
                    Logger.Instance.Close();
                    return;
                }
            }

            if (!ClientSettings.OfflineMode)
                RefreshMapList();

            SplashScreen.SetStatus("正在加载图标...");
            IconsManager.LoadIcons();

            SplashScreen.SetStatus("正在启动录像目录监视...");
            ReplayFileWatcher watcher = null;
            // A watcher that fails with a ClientException is logged and reported, and the program
            // runs on without watching; other exceptions are not caught here.
            try
            {
                watcher = new ReplayFileWatcher();
            }
            catch (ClientException ex)
            {
                Logger.Instance.Exception(ex);
                MessageBox.Show(ex.Message, "War3Share");
            }

            // Subscribed before the main window exists, so the first selection it makes is already
            // seen.
            if (AppParameters.Instance.Watch)
                PostOffice.SelectedReplayInfosChanged += PostOffice_SelectedReplayInfosChanged;

            SplashScreen.SetStatus("正在初始化主窗口...");
            Application.Run(new MainForm());

            if (watcher != null)
                watcher.Dispose();
            ClientSettings.Save();
            // Runs after the window has closed and the settings are saved.
            RestoreGameVersion();
            Logger.Instance.Close();
        }

        /// <summary>
        /// Returns true when an upgrade was installed and the program restarts into it.
        /// </summary>
        private static bool CheckUpdate()
        {
            try
            {
                AutoUpdater updater = new AutoUpdater();
                if (updater.IsNewVersionAviable() && updater.AlertShouldUpgrade())
                {
                    // PerformUpgrade stamps the check time again only when it installed the
                    // upgrade and started the new process; this one must then end.
                    long checkTime = ClientSettings.LastUpdateCheckTime;
                    updater.PerformUpgrade();
                    return ClientSettings.LastUpdateCheckTime != checkTime;
                }
            }
            catch (Exception ex)
            {
                // Any failure of the update check is only logged and treated as no update, so
                // startup continues.
                Logger.Instance.Exception(ex);
            }
            return false;
        }

        /// <summary>
        /// The server lists the maps it holds that changed since the last check; they go into the
        /// map cache, so MapContext knows them without asking.
        /// </summary>
        private static void RefreshMapList()
        {
            // Taken before the task is queued, so the stored time is never later than the moment
            // the request was made.
            DateTime checkTime = DateTime.Now;
            MapCacheTask task = new MapCacheTask();
            task.TaskFinished += delegate(object sender, TaskFinishedEventArgs e)
            {
                // On error or cancel the check time is not advanced, so the next start asks again
                // for the same span.
                if (e.Error != null || e.Cancelled)
                {
                    if (e.Error != null)
                        Logger.Instance.Exception(e.Error);
                    return;
                }
                // Each pair from the task result is passed to AddMapCache as key and value.
                foreach (KeyValuePair<int, long> pair in (List<KeyValuePair<int, long>>)e.Result)
                    DataProvider.Instance.AddMapCache(pair.Key, pair.Value);
                ClientSettings.LastMapListCheckTime = checkTime;
            };
            TaskManager.Instance.AddTask(task);
        }

        /// <summary>
        /// -watch: the replay opened from the command line is watched once it is selected.
        /// </summary>
        private static void PostOffice_SelectedReplayInfosChanged(object sender, EventArgs e)
        {
            // Both sides go through GetFullPath and compare ignoring case, so a relative
            // command-line path or a difference in letter case still matches.
            string file = Path.GetFullPath(AppParameters.Instance.FileName);
            foreach (ReplayInfo info in PostOffice.SelectedReplayInfos)
            {
                if (string.Equals(Path.GetFullPath(info.GetFilePath()), file, StringComparison.OrdinalIgnoreCase))
                {
                    // Unsubscribed before the request, so the replay is watched only once even
                    // when the selection changes again later.
                    PostOffice.SelectedReplayInfosChanged -= PostOffice_SelectedReplayInfosChanged;
                    PostOffice.NotifyRequestWatchReplay();
                    return;
                }
            }
        }

        private static void RestoreGameVersion()
        {
            int version = ClientSettings.RestoreVersion;
            // -1 means there is no version to restore.
            if (version == -1)
                return;
            try
            {
                // Switches only when the installed version differs; a ClientException is logged,
                // while other exceptions are not caught here.
                if (GameVersion.War3Version != version)
                    GameVersion.SetupGameVersion(version);
            }
            catch (ClientException ex)
            {
                Logger.Instance.Exception(ex);
            }
        }
    }
}
