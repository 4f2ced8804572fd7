/*
 * Downloads the files of an upgrade one after another by chaining asynchronous WebClient calls.
 * OnLoad starts at index 0; each completed download advances current and starts the next, and once
 * current equals the file count Install swaps everything in and sets DialogResult to OK. The state
 * shared between steps is current plus the .download files on disk. A cancel or an error deletes
 * every .download file; after an error the status line shows the message and the cancel button,
 * whose DialogResult is Cancel, reads as a close button.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Obmevia.War3Share.Utility;

namespace Obmevia.War3Share.Client.AutoUpdate
{
    /// <summary>
    /// Downloads the files of an upgrade into the program folder. Every file is first fetched as
    /// &lt;name&gt;.download; only when all are in is each one swapped in, the replaced file kept as
    /// &lt;name&gt;.old (UpgradeForm deletes those on the next start after an upgrade).
    /// </summary>
    public class UpdateProgressForm : Form
    {
        private IContainer components = null;

        private Label lblStatus;
        private ProgressBar progressBar1;
        private Button btnCancel;

        private readonly UpgradeInfo info;
        /// <summary>
        /// One client serves every file in turn, so a download starts only after the previous one
        /// has completed.
        /// </summary>
        private readonly WebClient client = new WebClient();
        /// <summary>
        /// Index in info.Files of the file being downloaded.
        /// </summary>
        private int current;

        public UpdateProgressForm(UpgradeInfo info)
        {
            InitializeComponent();
            this.info = info;
            this.client.DownloadProgressChanged += client_DownloadProgressChanged;
            this.client.DownloadFileCompleted += client_DownloadFileCompleted;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reset so that the chain always begins with the first file.
            this.current = 0;
            this.DownloadCurrent();
        }

        private static string GetTarget(UpgradeFile file)
        {
            return Path.Combine(Application.StartupPath, file.Name);
        }

        /// <summary>
        /// Starts the download of info.Files[current]; the events come back on the UI thread.
        /// </summary>
        private void DownloadCurrent()
        {
            // Equality ends the chain after the last file; with an empty Files list Install runs
            // at once, moves nothing and sets DialogResult to OK.
            if (this.current == this.info.Files.Count)
            {
                this.Install();
                return;
            }
            UpgradeFile file = this.info.Files[this.current];
            this.lblStatus.Text = string.Format("正在下载 {0} ({1}/{2})...", file.Name, this.current + 1, this.info.Files.Count);
            this.progressBar1.Value = 0;
            // Each file is written next to its target as name.download, so installed files stay
            // untouched until every download has succeeded.
            this.client.DownloadFileAsync(new Uri(file.Url), GetTarget(file) + ".download");
        }

        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.progressBar1.Value = e.ProgressPercentage;
        }

        private void client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // A cancelled download only removes the partial files; it neither logs nor changes the
            // status text.
            if (e.Cancelled)
            {
                this.DeleteDownloads();
                return;
            }
            if (e.Error != null)
            {
                Logger.Instance.Exception(e.Error);
                this.Fail(string.Format("下载 {0} 失败: {1}", this.info.Files[this.current].Name, e.Error.Message));
                return;
            }
            // Advancing here and calling DownloadCurrent again is what moves the chain on to the
            // next file, or into Install after the last one.
            this.current++;
            this.DownloadCurrent();
        }

        /// <summary>
        /// Swaps every downloaded file in, the one it replaces renamed to .old.
        /// </summary>
        private void Install()
        {
            try
            {
                foreach (UpgradeFile file in this.info.Files)
                {
                    string target = GetTarget(file);
                    if (File.Exists(target))
                    {
                        // File.Move throws when the destination exists, so any .old file left from
                        // an earlier upgrade is removed first.
                        File.Delete(target + ".old");
                        File.Move(target, target + ".old");
                    }
                    File.Move(target + ".download", target);
                }
            }
            catch (IOException ex)
            {
                Logger.Instance.Exception(ex);
                this.Fail("安装更新文件失败: " + ex.Message);
                return;
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance.Exception(ex);
                this.Fail("安装更新文件失败: " + ex.Message);
                return;
            }
            // Setting DialogResult closes the form when it is shown as a dialog.
            this.DialogResult = DialogResult.OK;
        }

        private void Fail(string message)
        {
            this.DeleteDownloads();
            this.lblStatus.Text = message;
            this.btnCancel.Text = "关闭";
        }

        private void DeleteDownloads()
        {
            foreach (UpgradeFile file in this.info.Files)
            {
                // File.Delete does nothing for a file that is absent, so this also works when only
                // some of the files were downloaded.
                File.Delete(GetTarget(file) + ".download");
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // A running download ends in client_DownloadFileCompleted with Cancelled set.
            this.client.CancelAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The WebClient is owned by the form and released together with it.
                this.client.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(10, 12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 12);
            this.lblStatus.TabIndex = 0;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 36);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(416, 23);
            this.progressBar1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(353, 72);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // UpdateProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(440, 107);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.btnCancel);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UpdateProgressForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "War3Share 自动更新";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
