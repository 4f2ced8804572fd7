/*
 * Main window that sends menu and tray-icon commands to modal dialogs, ClientSettings toggles and
 * PostOffice notifications, and shows results in message boxes. Minimizing the window, and closing
 * it when MinimizeWhenClose is set, hides it to the tray icon, which brings it back maximized. The
 * three keyboard settings are flipped by click handlers and read back only through their change
 * events. Because of this, the menu bar and the tray menu keep the same check marks no matter
 * which one was used. Game version items are turned into minor version numbers and handed to
 * GamePatchContext.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Dialogs;
using System.Diagnostics;
using Obmevia.War3Share.Client.AutoUpdate;
using Obmevia.War3Share.Client.ShareContext;
using System.IO;

namespace Obmevia.War3Share.Client
{
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True only while mnuExit_Click is inside its Close call, so OnFormClosing lets that close
        /// go through. Afterwards it is cleared, so the window's close box hides the window again.
        /// </summary>
        bool closeFromMenu = false;

        protected override void OnLoad(EventArgs e)
        {
            // WindowState is set before base.OnLoad runs when the program was started minimized.
            if (AppParameters.Instance.Minimized)
            {
                this.WindowState = FormWindowState.Minimized;
            }
            base.OnLoad(e);
            // LoadIcons runs after base.OnLoad. The tray menu items reuse the Image objects of the
            // matching menu-bar items.
            LoadIcons();

            // All three events go to one handler, which refreshes every keyboard-filter item. One
            // refresh after subscribing sets the starting state.
            ClientSettings.EnableKeyboardHookChanged += ClientSettings_KeyboardFilterChanged;
            ClientSettings.PreventWinKeyChanged += ClientSettings_KeyboardFilterChanged;
            ClientSettings.HoldAltKeyChanged += ClientSettings_KeyboardFilterChanged;
            RefreshKeyboardFilterStatus();

            // A file given at startup is passed on only if it exists. It goes through the same
            // PostOffice request that mnuOpenFile_Click uses.
            if (!string.IsNullOrEmpty(AppParameters.Instance.FileName)
                && File.Exists(AppParameters.Instance.FileName))
            {
                PostOffice.NotifyOpenFileRequested(AppParameters.Instance.FileName);
            }

            // The splash screen is closed and the window activated only for a normal start. A
            // minimized start skips both.
            if (!AppParameters.Instance.Minimized)
            {
                SplashScreen.CloseForm();
                this.Activate();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // The close is cancelled and the window hidden only if all three hold: the user closed
            // it, MinimizeWhenClose is on, and the Exit menu item did not start it. Any other
            // close reason, such as Windows shutting down, closes the form.
            if (e.CloseReason == CloseReason.UserClosing && ClientSettings.MinimizeWhenClose
                && !closeFromMenu)
            {
                e.Cancel = true;
                this.Hide();
            }
        }

        private void LoadIcons()
        {
            this.Icon = Properties.Resources.war3share;
            notifyIcon1.Icon = Properties.Resources.war3share;
            mnuMapManage.Image = Properties.Resources.map.ToBitmap();
            mnuSettings.Image = Properties.Resources.options.ToBitmap();
            mnuSettings_Notify.Image = mnuSettings.Image;
            mnuStartGame.Image = Properties.Resources.tft.ToBitmap();
            mnuStartGame_Notify.Image = mnuStartGame.Image;
            mnuFaq.Image = Properties.Resources.help.ToBitmap();
            mnuHistory.Image = Properties.Resources.history.ToBitmap();
            mnuCheckUpdate.Image = Properties.Resources.upgrade.ToBitmap();
            mnuAbout.Image = Properties.Resources.war3share.ToBitmap();

            mnuSearch.Image = Properties.Resources.search.ToBitmap();
            mnuGoDesktop.Image = Properties.Resources.desktop.ToBitmap();
            mnuGoReplays.Image = Properties.Resources.replay.ToBitmap();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A minimized window is hidden, so only the tray icon is left. The restore menu item
            // and a double-click on the icon call Show and set Maximized.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.Hide();
            }
        }

        private void ClientSettings_KeyboardFilterChanged(object sender, EventArgs e)
        {
            RefreshKeyboardFilterStatus();
        }

        /// <summary>
        /// Everything under the keyboard filter is enabled only while EnableKeyboardHook is on.
        /// Their check marks still follow PreventWinKey and HoldAltKey when they are disabled.
        /// mnuWatchNext has no tray counterpart, so only the menu-bar item is updated.
        /// </summary>
        private void RefreshKeyboardFilterStatus()
        {
            mnuKeyboardFilter.Checked = ClientSettings.EnableKeyboardHook;
            mnuKeyboardFilter_Notify.Checked = ClientSettings.EnableKeyboardHook;
            mnuHoldAlt.Enabled = ClientSettings.EnableKeyboardHook;
            mnuHoldAlt_Notify.Enabled = ClientSettings.EnableKeyboardHook;
            mnuDisableWin.Enabled = ClientSettings.EnableKeyboardHook;
            mnuDisableWin_Notify.Enabled = ClientSettings.EnableKeyboardHook;
            mnuWatchNext.Enabled = ClientSettings.EnableKeyboardHook;

            mnuDisableWin.Checked = ClientSettings.PreventWinKey;
            mnuDisableWin_Notify.Checked = ClientSettings.PreventWinKey;
            mnuHoldAlt.Checked = ClientSettings.HoldAltKey;
            mnuHoldAlt_Notify.Checked = ClientSettings.HoldAltKey;
        }

        private void mnuMapManage_Click(object sender, EventArgs e)
        {
            using (Form f = new MapManageForm())
            {
                f.ShowDialog();
            }
        }

        private void mnuSettings_Click(object sender, EventArgs e)
        {
            using (Form f = new SettingsForm())
            {
                f.ShowDialog();
            }
        }

        /// <summary>
        /// Renaming needs a sample replay, so with no selection the handler shows a message and
        /// returns before opening the dialog.
        /// </summary>
        private void mnuAutoRenameSettings_Click(object sender, EventArgs e)
        {
            if (PostOffice.SelectedReplay == null)
            {
                MessageBox.Show("请先选择一个录像,用以作为示例的样本."); return;
            }
            using (Form f = new RenameSettingsForm(PostOffice.SelectedReplay))
            {
                f.ShowDialog();
            }
        }

        private void mnuAutoRename_Click(object sender, EventArgs e)
        {
            // ShowDialog is modal, so the directory is assigned again only after the dialog
            // closes.
            using (MassRenameForm f = new MassRenameForm())
            {
                f.ShowDialog();
            }
            // The list shows the current folder again with the new names.
            PostOffice.CurrentDirectory = PostOffice.CurrentDirectory;
        }

        private void mnuStartGame_Click(object sender, EventArgs e)
        {
            ReplayStarter.StartGame();
        }

        /// <summary>
        /// Menu-bar and tray version items share this handler, and each one is matched by reference
        /// to a minor version, for example mnuVer119 gives 19. A sender that matches none of them
        /// does nothing.
        /// </summary>
        private void mnuChangeVersions_Click(object sender, EventArgs e)
        {
            if (sender == mnuVer121)
            {
                ManualSetUpVersion(21);
            }
            else if (sender == mnuVer120)
            {
                ManualSetUpVersion(20);
            }
            else if (sender == mnuVer119)
            {
                ManualSetUpVersion(19);
            }
            else if (sender == mnuVer118)
            {
                ManualSetUpVersion(18);
            }
            else if (sender == mnuVer117)
            {
                ManualSetUpVersion(17);
            }
            else if (sender == mnuVer116)
            {
                ManualSetUpVersion(16);
            }
            else if (sender == mnuVer115)
            {
                ManualSetUpVersion(15);
            }
            else if (sender == mnuVer121_Notify)
            {
                ManualSetUpVersion(21);
            }
            else if (sender == mnuVer120_Notify)
            {
                ManualSetUpVersion(20);
            }
        }

        private static void ManualSetUpVersion(int version)
        {
            // The message puts "1." in front of the minor number, so 20 reads as 1.20. Asking for
            // the version already in use stops here.
            if (GameVersion.War3Version == version)
            {
                MessageBox.Show("当前的游戏版本已经是1." + version + "了!");
                return;
            }
            // True only when not in offline mode and DownloadMode includes the Manual flag. For
            // example, Manual set with OfflineMode off gives true, and OfflineMode on always gives
            // false.
            bool bServerImmediately = !ClientSettings.OfflineMode &&
                    (ClientSettings.DownloadMode & DownloadAts.Manual) == DownloadAts.Manual;
            GamePatchContext context = GamePatchContext.GetPatchContext(version, bServerImmediately);
            // A failed Setup has two outcomes. If the context reports an error, its ErrorMessage
            // is shown; otherwise a general message about the patch being missing or still
            // downloading is shown.
            if (context.Setup())
            {
                MessageBox.Show("已经将游戏的版本更改到了1." + version + "");
            }
            else if (context.HasError)
            {
                MessageBox.Show(context.ErrorMessage);
            }
            else
            {
                MessageBox.Show("未能更改游戏版本,可能是升级补丁不存在,或正在下载中.");
            }
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            // The flag is set before Close so OnFormClosing does not cancel it. It is cleared
            // afterwards in case the close is cancelled some other way.
            closeFromMenu = true;
            this.Close();
            closeFromMenu = false;
        }

        /// <summary>
        /// The three toggles below only change ClientSettings. The menus update through the change
        /// events subscribed in OnLoad, not here.
        /// </summary>
        private void mnuKeyboardFilter_Click(object sender, EventArgs e)
        {
            ClientSettings.EnableKeyboardHook = !ClientSettings.EnableKeyboardHook;
        }

        private void mnuDisableWin_Click(object sender, EventArgs e)
        {
            ClientSettings.PreventWinKey = !ClientSettings.PreventWinKey;
        }

        private void mnuHoldAlt_Click(object sender, EventArgs e)
        {
            ClientSettings.HoldAltKey = !ClientSettings.HoldAltKey;
        }

        private void mnuFaq_Click(object sender, EventArgs e)
        {
            Process.Start("http://www.gamehelp.example/home/faq.replay");
        }

        private void mnuCheckUpdate_Click(object sender, EventArgs e)
        {
            AutoUpdater updater = new AutoUpdater();
            if (updater.IsNewVersionAviable())
            {
                // If the user agrees, the update check time is reset to DateTime.MinValue.Ticks
                // (zero) and UpdateWithoutAlert is set. Both are saved before Application.Restart
                // shuts down this instance.
                if (updater.AlertShouldUpgrade())
                {
                    ClientSettings.LastUpdateCheckTime = DateTime.MinValue.Ticks;
                    ClientSettings.UpdateWithoutAlert = true;
                    ClientSettings.Save();
                    Application.Restart();
                }
            }
            else
            {
                MessageBox.Show("当前没有更新的版本。", "更新检查");
            }
        }

        private void mnuHistory_Click(object sender, EventArgs e)
        {
            using (Form f = new ChangesForm())
            {
                f.ShowDialog();
            }
        }

        private void mnuAbout_Click(object sender, EventArgs e)
        {
            using (Form f = new AboutForm())
            {
                f.ShowDialog();
            }
        }

        private void mnuRestoreWindow_Notify_Click(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Maximized;
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            this.Show();
            this.WindowState = FormWindowState.Maximized;
        }

        private void mnuMassSave_Click(object sender, EventArgs e)
        {
            using (MassSaveForm dlg = new MassSaveForm())
            {
                dlg.ShowDialog();
            }
            // The list shows the current folder again without the deleted files.
            PostOffice.CurrentDirectory = PostOffice.CurrentDirectory;
        }

        /// <summary>
        /// The search window is not modal and only one exists at a time. It stays in this field
        /// until it is disposed.
        /// </summary>
        private ReplaySearchForm searchForm;
        private void mnuSearch_Click(object sender, EventArgs e)
        {
            // The first click creates and shows the window. Later clicks only activate it until
            // searchForm_Disposed clears the field.
            if (searchForm == null)
            {
                searchForm = new ReplaySearchForm();
                searchForm.Disposed += searchForm_Disposed;
                searchForm.Show();
            }
            else
            {
                searchForm.Activate();
            }
        }

        /// <summary>
        /// Unsubscribing and clearing the field lets the next search click build a new window
        /// instead of using a disposed one.
        /// </summary>
        private void searchForm_Disposed(object sender, EventArgs e)
        {
            searchForm.Disposed -= searchForm_Disposed;
            searchForm = null;
        }

        private void mnuGoDesktop_Click(object sender, EventArgs e)
        {
            PostOffice.NotifyGoToDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
        }

        private void mnuGoReplays_Click(object sender, EventArgs e)
        {
            // The replay folder is the "replay" subfolder of War3Path, joined with Path.Combine.
            PostOffice.NotifyGoToDirectory(Path.Combine(ClientSettings.War3Path, "replay"));
        }

        private void mnuOpenFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "魔兽录像文件(*.w3g)|*.w3g";
                // Only .w3g files are offered, and nothing is sent if the dialog is cancelled.
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    PostOffice.NotifyOpenFileRequested(dlg.FileName);
                }
            }
        }

        private void mnuWatchNext_Click(object sender, EventArgs e)
        {
            PostOffice.NotifyRequestWatchNext();
        }
    }
}
