/*
 * Tracks, per replay version, whether the matching game patch is installed, present locally,
 * downloading or failed. Contexts are cached in a static dictionary keyed by version, so repeated
 * lookups share one object. Each lookup overwrites that object's settings and status flags. A
 * download writes the received bytes to the patch path, updates the flags and raises
 * ContextChanged. Setup then applies the local patch.
 */
using System;
using System.Collections.Generic;

using Obmevia.War3Share.Client.BackgroundTasks;
using System.IO;

namespace Obmevia.War3Share.Client.ShareContext {
    public class GamePatchContext
    {
        private static readonly Dictionary<int, GamePatchContext> patches = new Dictionary<int, GamePatchContext>();

        /// <summary>
        /// Reading GameVersion.War3Version here can throw PathSettingException when game.dll is
        /// missing. A download starts only for a supported version that differs from the installed
        /// one, has no local zip, has autoDownload set and is not already downloading.
        /// </summary>
        public static GamePatchContext GetPatchContext(int version, bool autoDownload) {
            GamePatchContext result;
            if (patches.ContainsKey(version)) {
                result = patches[version];
            } else {
                result = new GamePatchContext();
            }

            result.version = version;
            result.autoDownload = autoDownload;
            result.supported = GameVersion.IsSupportedVersion(version);
            // A War3Version of -1, meaning unknown, never matches, because IsSupportedVersion only
            // accepts 15..21.
            result.matches = GameVersion.War3Version == version;
            if (File.Exists(GameVersion.GetPatchPath(version))) {
                result.existLocally = true;
            } else if (result.supported && !result.matches && result.AutoStart) {
                StartDownload(result);
            }

            // A new context is cached only after its first refresh, so the same instance is
            // returned for later calls with this version.
            if (!patches.ContainsKey(version)) {
                patches.Add(version, result);
            }
            return result;
        }

        /// <summary>
        /// On success the patch bytes are saved and Downloaded and ExistLocally become true.
        /// Otherwise HasError is set. In either case Downloading returns to false and
        /// ContextChanged fires.
        /// </summary>
        private static void StartDownload(GamePatchContext context) {
            int version = context.version;
            context.task = new GamePatchDownloadTask(version);
            context.downloading = true;
            context.task.TaskFinished += delegate(object sender, TaskFinishedEventArgs e) {
                                            if (e.Result != null
                                                && e.Error == null
                                                && !e.Cancelled) {
                                                byte[] data = (byte[])e.Result;
                                                using (
                                                    FileStream fs = new FileStream(GameVersion.GetPatchPath(version),
                                                                                   FileMode.Create, FileAccess.Write)) {
                                                    fs.Write(data, 0, data.Length);
                                                }
                                                e.Clear();

                                                context.downloaded = true;
                                                context.existLocally = true;
                                            } else {
                                                context.hasError = true;
                                                // A cancelled download and a missing result each get
                                                // a fixed message. The task's error text is used
                                                // only when a result arrived together with an error.
                                                if (e.Cancelled) {
                                                    context.errorMessage = "下载被取消";
                                                } else if (e.Result == null) {
                                                    context.errorMessage = "下载失败";
                                                } else {
                                                    context.errorMessage = e.Error.Message;
                                                }
                                            }
                                            context.downloading = false;
                                            context.OnContextChanged();
                                        };
            TaskManager.Instance.AddTask(context.task);
            // Raised right after queuing, so listeners see Downloading become true before the task
            // finishes.
            context.OnContextChanged();
        }

        private void OnContextChanged() {
            if (ContextChanged != null) {
                ContextChanged(this, new EventArgs());
            }
        }

        private bool autoDownload;
        private int version;

        private NetworkTask task;
        private bool downloading;
        private bool downloaded;
        private bool existLocally;
        private bool matches;
        private bool supported;
        private bool hasError;
        private string errorMessage;

        /// <summary>
        /// Returns true only when the installed version already matches or the local patch was
        /// applied. When it starts a download instead it returns false, and the caller has to call
        /// Setup again after ContextChanged reports the download as finished.
        /// </summary>
        public bool Setup() {
            if (GameVersion.War3Version == version) {
                matches = true;
                return true;
            }

            if (File.Exists(GameVersion.GetPatchPath(version))) {
                existLocally = true;
                return GameVersion.SetupGameVersion(version);
            } else if (supported && AutoStart) {
                StartDownload(this);
            }

            return false;
        }

        public bool Downloaded {
            get { return downloaded; }
        }

        public bool Downloading {
            get { return downloading; }
        }

        public bool ExistLocally {
            get { return existLocally; }
        }

        public bool Supported {
            get { return supported; }
        }

        public bool Matches {
            get { return matches; }
        }

        public bool HasError {
            get { return hasError; }
        }

        public string ErrorMessage {
            get { return errorMessage; }
        }

        public NetworkTask Task {
            get { return task; }
        }

        /// <summary>
        /// Keeps a context that is already downloading from starting a second download task.
        /// </summary>
        private bool AutoStart {
            get { return autoDownload && !downloading; }
        }

        public event EventHandler ContextChanged;
    }
}
