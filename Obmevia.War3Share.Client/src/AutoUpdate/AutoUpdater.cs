/*
 * Decides whether a client upgrade is needed and runs it. IsNewVersionAviable fetches a version
 * manifest from the configured server and drops listed files that are already current on disk. It
 * then compares the manifest version against a fixed version. The result is cached in the info
 * field, so IsNewVersionAviable must run before AlertShouldUpgrade or PerformUpgrade, which pass
 * that cached manifest to their dialogs. A confirmed upgrade saves settings and restarts the
 * application.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Utility;

namespace Obmevia.War3Share.Client.AutoUpdate
{
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"), SuppressMessage("Microsoft.Design", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Update")]
    public class AutoUpdater
    {
        /// <summary>
        /// Cached manifest: null until IsNewVersionAviable loads it, then reused by both dialogs.
        /// </summary>
        private UpgradeInfo info;

        public bool AlertShouldUpgrade()
        {
            // When the user has chosen to upgrade without being asked, no confirmation dialog is
            // shown.
            if (ClientSettings.UpdateWithoutAlert)
                return true;

            using (var confirm = new UpgradeConfirmForm(info))
            {
                return confirm.ShowDialog() == DialogResult.OK;
            }
        }

        public void PerformUpgrade()
        {
            using (var frm = new UpdateProgressForm(info))
            {
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // The check time is recorded and UpdateWithoutAlert is cleared, so a later
                    // upgrade asks again. Save runs before Restart because the process exits and
                    // unsaved changes would be lost.
                    ClientSettings.LastUpdateCheckTime = DateTime.Now.Ticks;
                    ClientSettings.UpdateWithoutAlert = false;
                    ClientSettings.Save();
                    Application.Restart();
                }
            }
        }

        private static UpgradeInfo GetUpdateInfo()
        {
            // With the extension setting unset, ServerExtension yields "replay", giving a path
            // ending in versioninfo.replay.
            var url = string.Format("http://{0}/client/versioninfo.{1}", ClientSettings.Server, ClientSettings.ServerExtension);
            var req = WebRequest.Create(url);
            string content;
            using (var rsr = new StreamReader(req.GetResponse().GetResponseStream()))
            {
                // The check time is stamped only after a response stream was obtained; a failed
                // request throws out of GetResponse and propagates to the caller of
                // IsNewVersionAviable.
                ClientSettings.LastUpdateCheckTime = DateTime.Now.Ticks;
                content = rsr.ReadToEnd();
            }
            return UpdateInfoFormat.FromString(content);
        }

        /// <summary>
        /// Keeps a file when it is missing under the startup folder or its listed version is higher
        /// than the local file version: listed 1.2 against local 1.1 is kept, 1.1 against 1.1 is
        /// dropped. The cached manifest's list is edited in place, and the same object is returned.
        /// </summary>
        private UpgradeInfo IgnoreNewerFiles()
        {
            var list = new List<UpgradeFile>();
            foreach (var file in info.Files)
            {
                string path = Path.Combine(Application.StartupPath, file.Name);
                if (File.Exists(path))
                {
                    var version = FileVersionInfo.GetVersionInfo(path);
                    // A file without a version resource counts as older than any listed version.
                    var currentVersion = new Version(version.FileVersion ?? "0.0");
                    if (file.Version > currentVersion)
                    {
                        list.Add(file);
                    }
                }
                else
                {
                    list.Add(file);
                }
            }

            info.Files.Clear();
            info.Files.AddRange(list);
            return info;
        }

        public bool IsNewVersionAviable()
        {
            if (info == null)
            {
                // Fetched only once per instance; later calls reuse the filtered manifest.
                info = GetUpdateInfo();
                info = IgnoreNewerFiles();
            }
            var current = new Version("1.4.2867.29090");


            // Both conditions must hold: a newer manifest whose files are all already current on
            // disk still reports no update.
            return info.Version > current && info.Files.Count > 0;
        }
    }
}
