/*
 * Static application settings. Most values are strings kept by a ConfigManager loaded from
 * war3share.settings in the startup folder, read with typed getters and per-key defaults. Several
 * setters write only when the value changes and then raise a change event through one shared
 * EventSet, with a null sender. File association and run-at-startup settings live in the registry
 * instead, and their getters also rewrite stale command lines. Network availability is tracked in
 * memory. The static constructor prepares the event keys, loads the file and resets the
 * keyboard-filter flags before any property is used.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;
using Obmevia.War3Share.Client.Exceptions;
using Obmevia.War3Share.W3gParser;
using Microsoft.Win32;

namespace Obmevia.War3Share.Client.DAL
{
    [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames")]
    internal static class ClientSettings
    {
        /// <summary>
        /// Created by Load; the static constructor calls Load, so Manager is non-null by the time
        /// any property runs.
        /// </summary>
        private static ConfigManager manager;
        /// <summary>
        /// Each key identifies one event's handler list inside eventSet; all are created in the
        /// static constructor.
        /// </summary>
        private static EventKey keyWar3PathChanged;
        private static EventKey keyShowPlayerResult;
        private static EventKey keyAutoSaveReplayChanged;
        private static EventKey keyAutoRenameLastReplay;
        private static EventKey keyShowIconsChanged;
        private static EventKey keyEnableKeyboardHook;
        private static EventKey keyPreventWinKeyChanged;
        private static EventKey keyHoldAltKeyChanged;

        private static string FilePath
        {
            get { return Path.Combine(Application.StartupPath, "war3share.settings"); }
        }

        private static ConfigManager Manager
        {
            get { return manager; }
        }

        /// <summary>
        /// Only the first call creates and loads the manager; later calls do nothing and never
        /// re-read the file.
        /// </summary>
        public static void Load()
        {
            if (manager == null)
            {
                manager = new ConfigManager(FilePath);
                manager.Load();
            }
        }

        /// <summary>
        /// Does nothing if the settings were never loaded.
        /// </summary>
        public static void Save()
        {
            if (manager != null)
            {
                manager.Save();
            }
        }

        private static void SetConfig(string key, string value)
        {
            Manager.SetConfig(key, value);
        }

        /// <summary>
        /// The getter validates too, so reading an unset or stale path throws PathSettingException;
        /// callers must handle that.
        /// </summary>
        public static string War3Path
        {
            get
            {
                var path = Manager.GetString("war3-dir");
                ValidateWar3Path(path);
                return path;
            }
            set
            {
                // Validation comes first, so an invalid path throws before anything is stored or
                // raised.
                ValidateWar3Path(value);
                string oldValue = Manager.GetString("war3-dir");
                // A missing old value is compared as empty, so the first valid path always counts
                // as a change.
                if (oldValue == null)
                    oldValue = string.Empty;
                // The comparison ignores case, so changing only the letter case of the path
                // neither stores the value nor raises War3PathChanged.
                if (!string.Equals(value, oldValue, StringComparison.OrdinalIgnoreCase))
                {
                    SetConfig("war3-dir", value);
                    eventSet.Raise(keyWar3PathChanged, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler War3PathChanged
        {
            add { eventSet.Add(keyWar3PathChanged, value); }
            remove { eventSet.Remove(keyWar3PathChanged, value); }
        }

        public static void ValidateWar3Path(string path)
        {
            // Requires war3.exe directly inside the folder; a null or empty path fails the same
            // way.
            if (string.IsNullOrEmpty(path) || !File.Exists(Path.Combine(path, "war3.exe")))
            {
                throw new PathSettingException(path);
            }
        }

        public static bool OpenGLMode
        {
            get { return Manager.GetBool("opengl-mode", false); }
            set { SetConfig("opengl-mode", value.ToString()); }
        }

        public static bool WindowMode
        {
            get { return Manager.GetBool("window-mode", false); }
            set { SetConfig("window-mode", value.ToString()); }
        }

        public static string LastDirectory
        {
            get { return Manager.GetString("last-dir"); }
            set { SetConfig("last-dir", value); }
        }

        public static DownloadAts DownloadMode
        {
            // When unset, both WatchReplay and Manual are enabled together.
            get { return Manager.GetEnum("download-patch-when", DownloadAts.WatchReplay | DownloadAts.Manual); }
            set { SetConfig("download-patch-when", value.ToString()); }
        }

        public static int RestoreVersion
        {
            // -1 means unset; the setter writes only when the value differs from the stored one.
            get { return Manager.GetInt("restore-version", -1); }
            set
            {
                if (RestoreVersion != value)
                    SetConfig("restore-version", value.ToString());
            }
        }

        /// <summary>
        /// Follows .w3g's default value to its ProgID, then looks for shell\Watch Replay!. It
        /// returns true only if that verb exists. As a side effect, it creates a missing command
        /// key and rewrites a command that differs, ignoring case, from this executable's watch
        /// command line.
        /// </summary>
        public static bool FileAssociation
        {
            get
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(".w3g", false);
                if (key == null || key.GetValue("") == null)
                    return false;
                key = Registry.ClassesRoot.OpenSubKey((string)key.GetValue(""));
                if (key == null)
                    return false;
                key = key.OpenSubKey("shell");
                if (key == null)
                    return false;
                // Opened writable because the getter may rewrite the command beneath it.
                key = key.OpenSubKey("Watch Replay!", true);
                if (key == null)
                    return false;
                RegistryKey commandKey = key.OpenSubKey("command", true);
                if (commandKey == null)
                {
                    commandKey = key.CreateSubKey("command");
                }
                var value = commandKey.GetValue("") as string;
                if (value == null
                    || value.ToUpper() != ReplayStarter.GetMyWatchCommandLine("%1").ToUpper())
                {
                    commandKey.SetValue("", ReplayStarter.GetMyWatchCommandLine("%1"));
                    commandKey.Close();
                }
                return true;
            }
            set
            {
                // The ProgID War3Share is written only when .w3g has no default value, so an
                // existing association's ProgID is reused and the verb is added to it.
                if (value)
                {
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey(".w3g", true);
                    if (key == null)
                    {
                        key = Registry.ClassesRoot.CreateSubKey(".w3g");
                    }
                    if (key.GetValue("") == null)
                    {
                        key.SetValue("", "War3Share");
                    }
                    string name = (string)key.GetValue("");
                    key = Registry.ClassesRoot.OpenSubKey(name, true);
                    if (key == null)
                    {
                        key = Registry.ClassesRoot.CreateSubKey(name);
                    }
                    RegistryKey shellKey = key.OpenSubKey("shell", true);
                    if (shellKey == null)
                    {
                        shellKey = key.CreateSubKey("shell");
                    }
                    // CreateSubKey opens the key if it already exists, so enabling twice leaves a
                    // single verb.
                    shellKey = shellKey.CreateSubKey("Watch Replay!");
                    shellKey = shellKey.CreateSubKey("command");
                    shellKey.SetValue("", ReplayStarter.GetMyWatchCommandLine("%1"));
                    shellKey.Close();
                }
                else
                {
                    // Disabling removes only the verb's subtree; the .w3g key and the ProgID key
                    // stay in place.
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey(".w3g", false);
                    if (key == null)
                        return;
                    string name = (string)key.GetValue("");
                    if (name == null)
                        return;
                    key = Registry.ClassesRoot.OpenSubKey(name);
                    if (key == null)
                        return;
                    key = key.OpenSubKey("shell", true);
                    if (key == null)
                        return;
                    if (key.OpenSubKey("Watch Replay!") != null)
                    {
                        key.DeleteSubKeyTree("Watch Replay!");
                    }
                }
            }
        }

        /// <summary>
        /// Same registry walk and self-repair as FileAssociation, but for the War3Share verb and
        /// GetMyCommandLine. Both verbs share one ProgID.
        /// </summary>
        public static bool OpenWithWar3Share
        {
            get
            {
                RegistryKey key = Registry.ClassesRoot.OpenSubKey(".w3g", false);
                if (key == null || key.GetValue("") == null)
                    return false;
                key = Registry.ClassesRoot.OpenSubKey((string)key.GetValue(""));
                if (key == null)
                    return false;
                key = key.OpenSubKey("shell");
                if (key == null)
                    return false;
                key = key.OpenSubKey("War3Share", true);
                if (key == null)
                    return false;
                RegistryKey commandKey = key.OpenSubKey("command", true);
                if (commandKey == null)
                {
                    commandKey = key.CreateSubKey("command");
                }
                var value = commandKey.GetValue("") as string;
                if (value == null
                    || value.ToUpper() != ReplayStarter.GetMyCommandLine("%1").ToUpper())
                {
                    commandKey.SetValue("", ReplayStarter.GetMyCommandLine("%1"));
                    commandKey.Close();
                }
                return true;
            }
            set
            {
                if (value)
                {
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey(".w3g", true);
                    if (key == null)
                    {
                        key = Registry.ClassesRoot.CreateSubKey(".w3g");
                    }
                    if (key.GetValue("") == null)
                    {
                        key.SetValue("", "War3Share");
                    }
                    string name = (string)key.GetValue("");
                    key = Registry.ClassesRoot.OpenSubKey(name, true);
                    if (key == null)
                    {
                        key = Registry.ClassesRoot.CreateSubKey(name);
                    }
                    RegistryKey shellKey = key.OpenSubKey("shell", true);
                    if (shellKey == null)
                    {
                        shellKey = key.CreateSubKey("shell");
                    }
                    shellKey = shellKey.CreateSubKey("War3Share");
                    shellKey = shellKey.CreateSubKey("command");
                    shellKey.SetValue("", ReplayStarter.GetMyCommandLine("%1"));
                    shellKey.Close();
                }
                else
                {
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey(".w3g", false);
                    if (key == null)
                        return;
                    string name = (string)key.GetValue("");
                    if (name == null)
                        return;
                    key = Registry.ClassesRoot.OpenSubKey(name);
                    if (key == null)
                        return;
                    key = key.OpenSubKey("shell", true);
                    if (key == null)
                        return;
                    if (key.OpenSubKey("War3Share") != null)
                    {
                        key.DeleteSubKeyTree("War3Share");
                    }
                }
            }
        }

        public static bool ShowPlayResult
        {
            get { return Manager.GetBool("show-result", false); }
            set
            {
                // Writing and raising happen only on an actual change, so setting the same value
                // again fires no event.
                if (value != ShowPlayResult)
                {
                    SetConfig("show-result", value.ToString());
                    eventSet.Raise(keyShowPlayerResult, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler ShowPlayResultChanged
        {
            add { eventSet.Add(keyShowPlayerResult, value); }
            remove { eventSet.Remove(keyShowPlayerResult, value); }
        }

        public static bool AutoSaveReplay
        {
            get { return Manager.GetBool("auto-save", false); }
            set
            {
                if (value != AutoSaveReplay)
                {
                    SetConfig("auto-save", value.ToString());
                    eventSet.Raise(keyAutoSaveReplayChanged, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler AutoSaveReplayChanged
        {
            add { eventSet.Add(keyAutoSaveReplayChanged, value); }
            remove { eventSet.Remove(keyAutoSaveReplayChanged, value); }
        }

        public static bool AutoRenameLastReplay
        {
            get { return Manager.GetBool("auto-rename", false); }
            set
            {
                if (value != AutoRenameLastReplay)
                {
                    SetConfig("auto-rename", value.ToString());
                    eventSet.Raise(keyAutoRenameLastReplay, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler AutoRenameLastReplayChanged
        {
            add { eventSet.Add(keyAutoRenameLastReplay, value); }
            remove { eventSet.Remove(keyAutoRenameLastReplay, value); }
        }

        public static bool KillWar3IfRunning
        {
            get { return Manager.GetBool("kill-war3", false); }
            set { SetConfig("kill-war3", value.ToString()); }
        }

        public static string RenameOptions
        {
            get { return Manager.GetString("rename-options"); }
            set { SetConfig("rename-options", value); }
        }

        public static bool ShowIcons
        {
            get { return Manager.GetBool("show-icons", true); }
            set
            {
                if (value != ShowIcons)
                {
                    SetConfig("show-icons", value.ToString());
                    eventSet.Raise(keyShowIconsChanged, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler ShowIconsChanged
        {
            add { eventSet.Add(keyShowIconsChanged, value); }
            remove { eventSet.Remove(keyShowIconsChanged, value); }
        }

        public static long LastUpdateCheckTime
        {
            // Stored as DateTime tick counts written with ToString; when unset, a fixed early
            // moment is returned.
            get { return Manager.GetLong("update-checked", new DateTime(2000,1,1).Ticks); }
            set { SetConfig("update-checked", value.ToString()); }
        }

        public static DateTime LastMapListCheckTime
        {
            get { return Manager.GetDateTime("maps-checked", new DateTime(2000,1,1)); }
            // Stored via DateTime.ToString and read back through GetDateTime.
            set { SetConfig("maps-checked", value.ToString()); }
        }

        public static bool UpdateWithoutAlert
        {
            // AutoUpdater reads this to skip the confirmation dialog and clears it after a
            // successful upgrade.
            get { return Manager.GetBool("update-yes", false); }
            set { SetConfig("update-yes", value.ToString()); }
        }

        public static ItemType BuildOrderItemTypes
        {
            get { return Manager.GetEnum("item-types", ItemType.AllItems); }
            set { SetConfig("item-types", value.ToString()); }
        }

        /// <summary>
        /// Turning the hook off also turns off PreventWinKey and HoldAltKey. Each of those raises
        /// its own event only if it was on, after EnableKeyboardHookChanged has fired.
        /// </summary>
        public static bool EnableKeyboardHook
        {
            get { return Manager.GetBool("enable-keyboard-hook", true); }
            set
            {
                if (EnableKeyboardHook != value)
                {
                    SetConfig("enable-keyboard-hook", value.ToString());
                    eventSet.Raise(keyEnableKeyboardHook, null, EventArgs.Empty);
                    if (!value)
                    {
                        PreventWinKey = false;
                        HoldAltKey = false;
                    }
                }
            }
        }

        public static event EventHandler EnableKeyboardHookChanged
        {
            add { eventSet.Add(keyEnableKeyboardHook, value); }
            remove { eventSet.Remove(keyEnableKeyboardHook, value); }
        }

        /// <summary>
        /// Clamped to 0..100 on both read and write: a stored -5 reads as 0, and setting 150 stores
        /// 100. The write is skipped when the clamped value already matches.
        /// </summary>
        public static int DirectoryTreeWidthPercentage
        {
            get 
            {
                var value =  Manager.GetInt("directory-tree-width", 0);
                if (value < 0)
                    value = 0;
                if (value > 100)
                    value = 100;
                return value;
            }
            set 
            {
                if (value < 0) value = 0;
                if (value > 100) value = 100;
                if (DirectoryTreeWidthPercentage != value)
                    SetConfig("directory-tree-width", value.ToString());
            }
        }

        public static Race MyRace
        {
            get 
            {
                // A missing key or an unknown name makes Enum.Parse throw an ArgumentException, or
                // ArgumentNullException, which derives from it. Either way the result falls back
                // to Human.
                try
                {
                    return (Race)Enum.Parse(typeof(Race), Manager.GetString("my-race"));
                }
                catch (ArgumentException)
                {
                    return Race.Human;
                }
            }
            set 
            {
                Manager.SetConfig("my-race", value.ToString());
            }
        }

        /// <summary>
        /// Reads the war3share value under HKCU Software\Microsoft\Windows\CurrentVersion\Run. Any
        /// missing key along the path causes a NullReferenceException, caught as false. A value
        /// that differs, ignoring case, from the current startup command line is overwritten.
        /// </summary>
        public static bool RunAtWindowsStart
        {
            get
            {
                try
                {
                    RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software");
                    regKey = regKey.OpenSubKey("Microsoft");
                    regKey = regKey.OpenSubKey("Windows");
                    regKey = regKey.OpenSubKey("CurrentVersion");
                    regKey = regKey.OpenSubKey("Run", true);
                    var path = regKey.GetValue("war3share") as string;
                    if (path == null)
                        return false;
                    if (!string.Equals(path, ReplayStarter.GetStartupCommandLine(), StringComparison.OrdinalIgnoreCase))
                    {
                        regKey.SetValue("war3share", ReplayStarter.GetStartupCommandLine());
                    }
                    return true;
                }
                catch (NullReferenceException)
                {
                    return false;
                }
            }
            // Unlike the getter, no exception is caught here, so a missing key on the path throws.
            // DeleteValue with false does not throw when the value is absent.
            set
            {
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey("Software");
                regKey = regKey.OpenSubKey("Microsoft");
                regKey = regKey.OpenSubKey("Windows");
                regKey = regKey.OpenSubKey("CurrentVersion");
                regKey = regKey.OpenSubKey("Run", true);
                if (value)
                {
                    regKey.SetValue("war3share", ReplayStarter.GetStartupCommandLine());
                }
                else
                {
                    regKey.DeleteValue("war3share", false);
                }
            }
        }

        public static bool ShowObserversChat
        {
            get { return Manager.GetBool("show-observers-chat", true); }
            set { Manager.SetConfig("show-observers-chat", value.ToString()); }
        }

        public static long UpdateCheckInterval
        {
            // Defaults to five days expressed in ticks.
            get { return Manager.GetLong("update-check-interval", TimeSpan.TicksPerDay * 5); }
            set { Manager.SetConfig("update-check-interval", value.ToString()); }
        }

        public static bool IgnoreShortReplays
        {
            get { return Manager.GetBool("ignore-short-replays", true); }
            set { Manager.SetConfig("ignore-short-replays", value.ToString()); }
        }

        public static int MaxCountInList
        {
            get { return Manager.GetInt("max-count-in-list", 200); }
            set { Manager.SetConfig("max-count-in-list", value.ToString()); }
        }

        public static double SplashIcrement
        {
            // Fractional default used when no splash-increment is stored.
            get { return Manager.GetDouble("splash-increment", 0.0015); }
            set { Manager.SetConfig("splash-increment", value.ToString()); }
        }

        public static string SplashPercentages
        {
            get { return Manager.GetString("splash-percentage"); }
            set { Manager.SetConfig("splash-percentage", value.ToString()); }
        }

        public static bool DeleteAfterSave
        {
            get { return Manager.GetBool("delete-after-save", false); }
            set { Manager.SetConfig("delete-after-save", value.ToString()); }
        }

        public static bool MinimizeWhenClose
        {
            get { return Manager.GetBool("minimize-when-close", false); }
            set { Manager.SetConfig("minimize-when-close", value.ToString()); }
        }

        /// <summary>
        /// When false, the static constructor clears PreventWinKey and HoldAltKey at every start.
        /// </summary>
        public static bool KeepKeyboardFileter
        {
            get { return Manager.GetBool("keep-keyboard-filter", false); }
            set { Manager.SetConfig("keep-keyboard-filter", value.ToString()); }
        }

        public static bool PreventWinKey
        {
            get { return Manager.GetBool("prevent-win-key", false); }
            set
            {
                if (PreventWinKey != value)
                {
                    Manager.SetConfig("prevent-win-key", value.ToString());
                    eventSet.Raise(keyPreventWinKeyChanged, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler PreventWinKeyChanged
        {
            add { eventSet.Add(keyPreventWinKeyChanged, value); }
            remove { eventSet.Remove(keyPreventWinKeyChanged, value); }
        }

        public static bool HoldAltKey
        {
            get { return Manager.GetBool("hold-alt-key", false); }
            set
            {
                if (HoldAltKey != value)
                {
                    Manager.SetConfig("hold-alt-key", value.ToString());
                    eventSet.Raise(keyHoldAltKeyChanged, null, EventArgs.Empty);
                }
            }
        }

        public static event EventHandler HoldAltKeyChanged
        {
            add { eventSet.Add(keyHoldAltKeyChanged, value); }
            remove { eventSet.Remove(keyHoldAltKeyChanged, value); }
        }

        /// <summary>
        /// Held only in memory, never written to the settings file; set by InitializeNetworkStatus
        /// and by the network-change handler.
        /// </summary>
        private static bool offline;
        private static EventKey keyOfflineModeChanged;

        public static bool OfflineMode
        {
            get { return offline; }
        }

        /// <summary>
        /// Each call subscribes the handler again, so the handler runs once per call made. A
        /// SecurityException from the WinINet query is logged and treated as offline.
        /// </summary>
        public static void InitializeNetworkStatus()
        {
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            try
            {
                offline = !IsConnectedToInternet();
            }
            catch (SecurityException ex)
            {
                Logger.Instance.Exception(ex);
                offline = true;
            }
        }

        /// <summary>
        /// Raises OfflineModeChanged on every notification, even when availability matches the
        /// previous value.
        /// </summary>
        private static void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            offline = !e.IsAvailable;
            eventSet.Raise(keyOfflineModeChanged, null, EventArgs.Empty);
        }

        public static event EventHandler OfflineModeChanged
        {
            add { eventSet.Add(keyOfflineModeChanged, value); }
            remove { eventSet.Remove(keyOfflineModeChanged, value); }
        }

        /// <summary>
        /// Flag values for InternetGetConnectedState's output parameter; IsConnectedToInternet
        /// ignores them and uses only the return value.
        /// </summary>
        [Flags]
        private enum InternetConnectionState : int
        {
            INTERNET_CONNECTION_MODEM = 0x1,
            INTERNET_CONNECTION_LAN = 0x2,
            INTERNET_CONNECTION_PROXY = 0x4,
            INTERNET_RAS_INSTALLED = 0x10,
            INTERNET_CONNECTION_OFFLINE = 0x20,
            INTERNET_CONNECTION_CONFIGURED = 0x40
        }

        [DllImport("WININET", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool InternetGetConnectedState(ref InternetConnectionState lpdwFlags, int dwReserved);

        private static bool IsConnectedToInternet()
        {
            var flags = new InternetConnectionState();
            return InternetGetConnectedState(ref flags, 0);
        }

        /// <summary>
        /// Shared handler storage for every change event in this class.
        /// </summary>
        private static readonly EventSet eventSet;

        /// <summary>
        /// The event keys and eventSet must exist before Load and before the PreventWinKey and
        /// HoldAltKey setters run, because those setters raise events through eventSet. Load must
        /// also precede reading KeepKeyboardFileter.
        /// </summary>
        static ClientSettings()
        {
            keyWar3PathChanged = new EventKey();
            keyShowPlayerResult = new EventKey();
            keyAutoSaveReplayChanged = new EventKey();
            keyAutoRenameLastReplay = new EventKey();
            keyShowIconsChanged = new EventKey();
            keyEnableKeyboardHook = new EventKey();
            keyPreventWinKeyChanged = new EventKey();
            keyHoldAltKeyChanged = new EventKey();
            keyOfflineModeChanged = new EventKey();
            eventSet = new EventSet();

            Load();
            if (!KeepKeyboardFileter)
            {
                PreventWinKey = false;
                HoldAltKey = false;
            }
        }

        public static string ClientDB 
        {
            // The database lives under local\db beneath the startup folder.
            get { return Path.Combine(Application.StartupPath, @"local\db\w3sclient.db3"); }
        }

        public static string UIConfig
        {
            get { return Path.Combine(Application.StartupPath, "dockpanel.config"); }
        }

        public static string ServerExtension
        {
            get
            {
                var ext = Manager.GetString("extension");
                // An empty or missing extension falls back to "replay".
                if (string.IsNullOrEmpty(ext)) return "replay";
                return ext;
            }
        }

        public static string Server
        {
            get 
            {
                var server = Manager.GetString("server");
                // An empty or missing value falls back to a built-in host name.
                if (string.IsNullOrEmpty(server))
                    return "www.server.example";
                return server;
            }
        }

        public static int DBVersion
        {
            // -1 means no version has been stored.
            get { return Manager.GetInt("dbversion", -1); }
            set { Manager.SetConfig("dbversion", value.ToString()); }
        }
    }
}
