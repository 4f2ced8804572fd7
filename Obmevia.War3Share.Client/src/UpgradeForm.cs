/*
 * Runs a one-time local upgrade in a small progress dialog, on a worker thread so the window stays
 * responsive. Upgrade first re-saves every stored replay in the new format, then copies recognised
 * keys from the old application config into ClientSettings, and then deletes leftover files from
 * the earlier install. Every label and progress-bar update is marshalled back to the UI thread
 * with Invoke or BeginInvoke. OK becomes true once those three steps finish, and the form then
 * closes itself.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Exceptions;
using Obmevia.War3Share.W3gParser;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using System.Windows.Forms;
using System.Data;

namespace Obmevia.War3Share.Client
{
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Dialog that performs the upgrade when it loads and reports through OK whether the main steps
    /// finished.
    /// </summary>
    public class UpgradeForm : Form
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Its maximum is set to the number of replay rows, and it advances once for each replay
        /// that is re-saved.
        /// </summary>
        private ProgressBar progressBar1;
        /// <summary>
        /// Written from the worker thread, but only inside Invoke.
        /// </summary>
        private Label lblStatus;
        private Label label1;

        /// <summary>
        /// 读取先前的配置信息,如果有,迁移到新的配置文件中;
        /// 删除旧版本的文件
        /// </summary>
        private string execonfig = Path.Combine(Application.StartupPath, "war3share.exe.config");

        public bool OK
        {
            get
            {
                return ok;
            }
        }
        /// <summary>
        /// Written on the worker thread only after replays, settings and old files are handled; it
        /// stays false if any of those steps throws.
        /// </summary>
        private bool ok = false;

        /// <summary>
        /// default constructor
        /// </summary>
        public UpgradeForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Icon = Properties.Resources.upgrade;
            // A new Thread is a foreground thread by default, so the process does not exit until
            // the upgrade returns.
            Thread t = new Thread(Upgrade) { Name = "UpgradeLocal" };
            t.Start();
        }

        private void Upgrade()
        {
            try
            {
                // Runs first, while the database still holds replays in the old format.
                ReSaveReplays();
                // Settings must be read before DeleteOldFiles, whose list names
                // War3Share.exe.config; that name differs from execonfig only in letter case.
                if (File.Exists(this.execonfig))
                    this.MigrateSettings();

                DeleteOldFiles();

                this.ok = true;
                // Records the current database version and saves it; the close is then posted to
                // the UI thread with BeginInvoke.
                ClientSettings.DBVersion = DataProvider.GetDbVersion();
                ClientSettings.Save();
                // close dialog
                this.BeginInvoke((MethodInvoker)(() => this.Close()));
            }
            catch (Exception ex)
            {
                // A failure in any step is logged and shown in a message box raised from the
                // worker thread.
                Logger.Instance.Exception(ex);
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 删除旧版本的程序特有的文件
        /// </summary>
        private static void DeleteOldFiles()
        {
            // *.old
            foreach (string file in Directory.GetFiles(Application.StartupPath, "*.old"))
                File.Delete(file);

            // 未知的版本
            string[] otherFiles = new[] 
            { 
                "War3Share.config", 
                "War3Share.exe.config", 
                "dockpanel.config",
                "Obmevia.War3Share.W3xParser.dll",
                "Obmevia.War3Share.W3gParser.dll",
                "Obmevia.War3Share.Utility.dll", 
                "WeifenLuo.WinFormsUI.Docking.dll",
                "MpqTool.dll",
                "NLog.dll"
            };
            // File.Delete does nothing for a name that does not exist, so absent entries are
            // harmless; a locked file throws, and Upgrade catches that.
            foreach (string file in otherFiles)
                File.Delete(Path.Combine(Application.StartupPath, file));
        }

        private void MigrateSettings()
        {
            // Invoke blocks until the UI thread has updated the label.
            this.Invoke((MethodInvoker)(() => this.lblStatus.Text = "正在保存你的自定义设置..."));

            try
            {
                string content;
                // The true argument lets the reader detect the encoding from a byte order mark.
                using (StreamReader reader = new StreamReader(this.execonfig, true))
                    content = reader.ReadToEnd();

                // Matches entries such as <add key="war3dir" value="C:\War3" />, giving key
                // war3dir and value C:\War3; key must come before value, and an empty value="" is
                // never matched, so that entry is skipped.
                Regex regex = new Regex("<add\\s+key=\"(?'key'[^\"]+)\"\\s+value=\"(?'value'[^\"]+)\"\\s+/>");
                foreach (Match match in regex.Matches(content))
                {
                    string key = match.Groups["key"].Value;
                    string value = match.Groups["value"].Value;
                    // Errors are caught per entry, so one bad value leaves the other settings to
                    // be migrated.
                    try
                    {
                        // Keys not listed below are ignored.
                        switch (key)
                        {
                            #region 旧版本的前端参数

                            // Convert.ToBoolean accepts "true" or "false" in any letter case; any
                            // other text throws FormatException and only this entry is lost.
                            case "auto-rename":
                                ClientSettings.AutoRenameLastReplay = Convert.ToBoolean(value);
                                break;
                            case "auto-save":
                                ClientSettings.AutoSaveReplay = Convert.ToBoolean(value);
                                break;
                            case "item-types":
                                // Enum.Parse is case-sensitive and expects the stored member name,
                                // or a comma-separated list of names.
                                ClientSettings.BuildOrderItemTypes = (ItemType)Enum.Parse(typeof(ItemType), value);
                                break;
                            case "download-patch-when":
                                ClientSettings.DownloadMode = (DownloadAts)Enum.Parse(typeof(DownloadAts), value);
                                break;
                            case "enable-keyboard-hook":
                                ClientSettings.EnableKeyboardHook = Convert.ToBoolean(value);
                                break;
                            case "kill-war3":
                                ClientSettings.KillWar3IfRunning = Convert.ToBoolean(value);
                                break;
                            case "lastdir":
                                ClientSettings.LastDirectory = value;
                                break;
                            case "maps-checked":
                                // Convert.ToDateTime parses using the current culture.
                                ClientSettings.LastMapListCheckTime = Convert.ToDateTime(value);
                                break;
                            case "update-checked":
                                // Unlike maps-checked, this value is stored as raw DateTime ticks.
                                ClientSettings.LastUpdateCheckTime = Convert.ToDateTime(value).Ticks;
                                break;
                            case "opengl-mode":
                                ClientSettings.OpenGLMode = Convert.ToBoolean(value);
                                break;
                            case "rename-options":
                                ClientSettings.RenameOptions = value;
                                break;
                            case "show-icons":
                                ClientSettings.ShowIcons = Convert.ToBoolean(value);
                                break;
                            case "show-result":
                                ClientSettings.ShowPlayResult = Convert.ToBoolean(value);
                                break;
                            // If a path setter throws PathSettingException, the catch below
                            // absorbs it and the old path is not carried over.
                            case "war3dir":
                                ClientSettings.War3Path = value;
                                break;
                            case "window-mode":
                                ClientSettings.WindowMode = Convert.ToBoolean(value);
                                break;

                            #endregion
                        }
                    }
                    catch (FormatException)
                    {
                    }
                    catch (PathSettingException)
                    {
                    }
                }
            }
            catch (IOException)
            {
            }
        }

        /// <summary>
        /// 以新格式保存录像和备注信息
        /// </summary>
        private void ReSaveReplays()
        {
            // Loads every stored replay row at once; each one is parsed from its raw bytes and
            // written back in the new format together with its comment.
            string sql = "select hash, name, data from replay";
            DataTable table = DataProvider.Instance.GetDataTable(sql);

            // 更新进度条
            this.BeginInvoke((MethodInvoker)(() =>
                {
                    // Sets the range to the row count; for example, 40 rows give 40 steps.
                    this.progressBar1.Maximum = table.Rows.Count;
                    this.progressBar1.Minimum = 0;
                    this.progressBar1.Value = 0;
                }));

            // A failing row does not stop the loop, and Vacuum runs after all rows have been
            // tried.
            foreach (DataRow dr in table.Rows)
            {
                try
                {
                    // The casts require the columns to hold Int64, byte[] and string; any other
                    // type throws, and the row is logged and skipped.
                    long hash = (long)dr["hash"];
                    byte[] data = (byte[])dr["data"];
                    string name = (string)dr["name"];

                    // 解析录像文件
                    Replay replay = new ReplayParser(data, hash).Parse();

                    // 读取备注信息
                    ReplayComment comment = DataProvider.Instance.GetComment(hash);

                    // 添加自定义数据
                    if (!replay.CustomData.ContainsKey("Hash"))
                        replay.CustomData.Add("Hash", replay.Hash.ToString());
                    // Keys already present in the replay's custom data win; comment values only
                    // fill gaps.
                    if (!replay.CustomData.ContainsKey("Rating"))
                        replay.CustomData.Add("Rating", comment.Rating.ToString());
                    // Tags are joined with ", ", so ladder and 2v2 become "ladder, 2v2".
                    if (!replay.CustomData.ContainsKey("Tags"))
                        replay.CustomData.Add("Tags", string.Join(", ", comment.Tags.ToArray()));
                    // Event and Description are added only when the comment text is non-empty.
                    if (!string.IsNullOrEmpty(comment.Events) && !replay.CustomData.ContainsKey("Event"))
                        replay.CustomData.Add("Event", comment.Events);
                    if (!string.IsNullOrEmpty(comment.Note) && !replay.CustomData.ContainsKey("Description"))
                        replay.CustomData.Add("Description", comment.Note);

                    // 删除旧格式录像
                    DataProvider.Instance.DeleteReplay(hash);

                    // 保存新格式录像
                    DataProvider.Instance.SaveReplay(replay, comment.SaveTime);

                     // 更新进度条
                    this.Invoke((MethodInvoker)(() =>
                    {
                        this.lblStatus.Text = "正在处理录像" + name;
                        // Runs only after a successful save, so with 3 rows and 1 failure the bar
                        // ends at 2 of 3.
                        this.progressBar1.Value += 1;
                    }));

                }
                catch (Exception ex)
                {
                    // The row keeps its old state, and processing moves on to the next row.
                    Logger.Instance.Exception(ex);
                }
            }
            // 整理数据库空间
            DataProvider.Instance.Vacuum();
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only when disposing explicitly, and leaves the rest
            // to the Form base.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();

            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 36);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(516, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(10, 74);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0, 12);
            this.lblStatus.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(173, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = "请稍候,正在升级数据库结构...";
            // 
            // UpgradeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(540, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.progressBar1);
            this.ControlBox = false;
            this.Name = "UpgradeForm";
            this.Text = "升级向导";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }
}
