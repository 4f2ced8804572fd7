/*
 * Lists the replays of PostOffice.CurrentDirectory in a grid, or the saved replays from
 * DataProvider while that directory is null, and publishes the selected rows as
 * PostOffice.SelectedReplayInfos and one of them as PostOffice.SelectedReplay. Each readable row
 * carries its ReplayInfo in Tag; rows of unreadable files have none, and the handlers check for
 * that. Folder changes go through ShowDirectory, which sets CurrentDirectory, while
 * PostOffice_CurrentDirectoryChanged saves it as LastDirectory and rebuilds the grid. The other
 * PostOffice handlers patch existing rows in place, after first reposting themselves to the UI
 * thread when raised on another thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Obmevia.War3Share.Client.Controls.InfoList;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls
{
    /// <summary>
    /// The folder tree beside the list of the replays of PostOffice.CurrentDirectory, or of the
    /// saved replays while CurrentDirectory is null (the favorites node).
    /// </summary>
    public class ReplaySelector : UserControl
    {
        #region Designer

        private System.ComponentModel.IContainer components = null;
        private SplitContainer splitContainer1;
        private DirectoryTreeView directoryTreeView1;
        private DataGridView dataGridView1;
        private DataGridViewImageColumn colSaved;
        private DataGridViewImageColumn colWatched;
        private DataGridViewTextBoxColumn colName;
        private DataGridViewTextBoxColumn colMap;
        private DataGridViewTextBoxColumn colLength;
        private DataGridViewTextBoxColumn colVersion;
        private DataGridViewTextBoxColumn colTime;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mnuWatch;
        private ToolStripMenuItem mnuSave;
        private ToolStripMenuItem mnuNote;
        private ToolStripMenuItem mnuDownload;
        private ToolStripMenuItem mnuRename;
        private ToolStripMenuItem mnuDelete;

        /// <summary>
        /// Removes the eight PostOffice handlers that OnLoad adds, so PostOffice's static events
        /// stop referring to this control once it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            PostOffice.CurrentDirectoryChanged -= this.PostOffice_CurrentDirectoryChanged;
            PostOffice.OpenFileRequested -= this.PostOffice_OpenFileRequested;
            PostOffice.GoToDirectory -= this.PostOffice_GoToDirectory;
            PostOffice.ReplaySaved -= this.PostOffice_ReplaySaved;
            PostOffice.SavedReplayDeleted -= this.PostOffice_SavedReplayDeleted;
            PostOffice.ReplayInfoUpdated -= this.PostOffice_ReplayInfoUpdated;
            PostOffice.ReplayInfoRemoved -= this.PostOffice_ReplayInfoRemoved;
            PostOffice.ReplayWatched -= this.PostOffice_ReplayWatched;
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.directoryTreeView1 = new Obmevia.War3Share.Client.Controls.DirectoryTreeView();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.colSaved = new System.Windows.Forms.DataGridViewImageColumn();
            this.colWatched = new System.Windows.Forms.DataGridViewImageColumn();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colMap = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLength = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuWatch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNote = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDownload = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuRename = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.directoryTreeView1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView1);
            this.splitContainer1.Size = new System.Drawing.Size(1016, 233);
            this.splitContainer1.SplitterDistance = 200;
            this.splitContainer1.TabIndex = 0;
            // 
            // directoryTreeView1
            // 
            this.directoryTreeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.directoryTreeView1.Location = new System.Drawing.Point(0, 0);
            this.directoryTreeView1.Name = "directoryTreeView1";
            this.directoryTreeView1.Size = new System.Drawing.Size(200, 233);
            this.directoryTreeView1.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colSaved,
            this.colWatched,
            this.colName,
            this.colMap,
            this.colLength,
            this.colVersion,
            this.colTime});
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(812, 233);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEndEdit);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.dataGridView1_SelectionChanged);
            // 
            // colSaved
            // 
            this.colSaved.CellTemplate = new BoolImageCell<SavedImagePair>();
            this.colSaved.HeaderText = "收藏";
            this.colSaved.Name = "colSaved";
            this.colSaved.ReadOnly = true;
            this.colSaved.Width = 36;
            // 
            // colWatched
            // 
            this.colWatched.CellTemplate = new BoolImageCell<WatchedImagePair>();
            this.colWatched.HeaderText = "看过";
            this.colWatched.Name = "colWatched";
            this.colWatched.ReadOnly = true;
            this.colWatched.Width = 36;
            // 
            // colName
            // 
            this.colName.HeaderText = "名称";
            this.colName.Name = "colName";
            this.colName.ReadOnly = true;
            this.colName.Width = 300;
            // 
            // colMap
            // 
            this.colMap.HeaderText = "地图";
            this.colMap.Name = "colMap";
            this.colMap.ReadOnly = true;
            this.colMap.Width = 160;
            // 
            // colLength
            // 
            this.colLength.HeaderText = "长度";
            this.colLength.Name = "colLength";
            this.colLength.ReadOnly = true;
            this.colLength.Width = 60;
            // 
            // colVersion
            // 
            this.colVersion.HeaderText = "版本";
            this.colVersion.Name = "colVersion";
            this.colVersion.ReadOnly = true;
            this.colVersion.Width = 50;
            // 
            // colTime
            // 
            this.colTime.DefaultCellStyle.Format = "yyyy-MM-dd HH:mm";
            this.colTime.HeaderText = "日期";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colTime.Width = 120;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuWatch,
            this.mnuSave,
            this.mnuNote,
            this.mnuDownload,
            this.mnuRename,
            this.mnuDelete});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(185, 136);
            // 
            // mnuWatch
            // 
            this.mnuWatch.Name = "mnuWatch";
            this.mnuWatch.Size = new System.Drawing.Size(184, 22);
            this.mnuWatch.Text = "观看(&W)";
            this.mnuWatch.Click += new System.EventHandler(this.mnuWatch_Click);
            // 
            // mnuSave
            // 
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.Size = new System.Drawing.Size(184, 22);
            this.mnuSave.Text = "收藏(&S)";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // mnuNote
            // 
            this.mnuNote.Name = "mnuNote";
            this.mnuNote.Size = new System.Drawing.Size(184, 22);
            this.mnuNote.Text = "注释(&N)";
            this.mnuNote.Click += new System.EventHandler(this.mnuNote_Click);
            // 
            // mnuDownload
            // 
            this.mnuDownload.Name = "mnuDownload";
            this.mnuDownload.Size = new System.Drawing.Size(184, 22);
            this.mnuDownload.Text = "下载地图和补丁(&D)";
            this.mnuDownload.Click += new System.EventHandler(this.mnuDownload_Click);
            // 
            // mnuRename
            // 
            this.mnuRename.Name = "mnuRename";
            this.mnuRename.Size = new System.Drawing.Size(184, 22);
            this.mnuRename.Text = "重命名(&R)";
            this.mnuRename.Click += new System.EventHandler(this.mnuRename_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.Size = new System.Drawing.Size(184, 22);
            this.mnuDelete.Text = "删除(&E)";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // ReplaySelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ReplaySelector";
            this.Size = new System.Drawing.Size(1016, 233);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        #endregion

        public ReplaySelector()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // In the designer, no settings are read, no events are hooked and no folder is listed.
            if (VSDesignerFix.IsInDesignMode(this))
            {
                return;
            }
            // 0 means the splitter was never moved: the designer's distance stays.
            int percentage = ClientSettings.DirectoryTreeWidthPercentage;
            if (percentage > 0)
            {
                // For example, a split container 1000 pixels wide with a stored 25 puts the
                // splitter at 250.
                this.splitContainer1.SplitterDistance = this.splitContainer1.Width * percentage / 100;
            }
            // Hooked only after the stored distance is applied, so applying it does not run the
            // handler that saves the percentage.
            this.splitContainer1.SplitterMoved += this.splitContainer1_SplitterMoved;

            PostOffice.CurrentDirectoryChanged += this.PostOffice_CurrentDirectoryChanged;
            PostOffice.OpenFileRequested += this.PostOffice_OpenFileRequested;
            PostOffice.GoToDirectory += this.PostOffice_GoToDirectory;
            PostOffice.ReplaySaved += this.PostOffice_ReplaySaved;
            PostOffice.SavedReplayDeleted += this.PostOffice_SavedReplayDeleted;
            PostOffice.ReplayInfoUpdated += this.PostOffice_ReplayInfoUpdated;
            PostOffice.ReplayInfoRemoved += this.PostOffice_ReplayInfoRemoved;
            PostOffice.ReplayWatched += this.PostOffice_ReplayWatched;

            // Lists the last folder shown, or the saved replays when LastDirectory is null.
            this.ShowDirectory(ClientSettings.LastDirectory);
        }

        /// <summary>
        /// PostOffice raises its events on the caller's thread; the file watcher's is not the UI
        /// thread. Returns true when the handler was posted to the UI thread instead.
        /// </summary>
        private bool PostToUIThread<T>(EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (this.InvokeRequired)
            {
                // Queues the same handler with the same arguments on the UI thread, where
                // InvokeRequired is false and the handler runs to the end.
                this.BeginInvoke(handler, sender, e);
                return true;
            }
            return false;
        }

        private bool ShowingSavedReplays
        {
            get { return PostOffice.CurrentDirectory == null; }
        }

        /// <summary>
        /// Selects the folder in the tree when it is there, and lists it in any case; null lists
        /// the saved replays.
        /// </summary>
        private void ShowDirectory(string dir)
        {
            if (dir != null)
            {
                // The normalised path goes both to the tree and to CurrentDirectory, so both hold
                // the same form of it.
                dir = DirectoryTreeNode.TreatPathString(dir);
                this.directoryTreeView1.GoToDirectory(dir, false);
            }
            // Set even when the tree has no node for the folder; null switches to the
            // saved-replays list.
            PostOffice.CurrentDirectory = dir;
        }

        /// <summary>
        /// Rebuilds the whole grid from CurrentDirectory and publishes the resulting selection
        /// once, at the end.
        /// </summary>
        private void ListReplays()
        {
            // Detached while filling, so the rows added and the first row made current do not
            // publish a selection each.
            this.dataGridView1.SelectionChanged -= this.dataGridView1_SelectionChanged;
            this.dataGridView1.Rows.Clear();
            string dir = PostOffice.CurrentDirectory;
            if (this.ShowingSavedReplays)
            {
                // Each saved replay is appended at the current end of the grid, keeping
                // DataProvider's order.
                foreach (ReplayInfo info in DataProvider.Instance.GetSavedReplays(ClientSettings.MaxCountInList))
                {
                    this.AddRow(this.dataGridView1.Rows.Count, info);
                }
            }
            else if (Directory.Exists(dir))
            {
                // Only files matching *.w3g are read, and a folder that does not exist leaves the
                // grid empty.
                foreach (string file in Directory.GetFiles(dir, "*.w3g"))
                {
                    try
                    {
                        this.AddRow(this.dataGridView1.Rows.Count, new FileReplayInfo(file));
                    }
                    catch (W3gParserException ex)
                    {
                        // An unreadable file is listed by its name only and cannot be selected.
                        Logger.Instance.Error("cannot read replay {0}", file);
                        Logger.Instance.Exception(ex);
                        // This row gets no Tag, which is how selection, FindRows and the menu
                        // handlers recognise it and skip it.
                        this.dataGridView1.Rows.Add(false, false, Path.GetFileNameWithoutExtension(file));
                    }
                }
            }
            // With no row selected, the direct call below publishes an empty list and a null
            // replay exactly once.
            this.dataGridView1.ClearSelection();
            this.dataGridView1.SelectionChanged += this.dataGridView1_SelectionChanged;
            this.dataGridView1_SelectionChanged(this, EventArgs.Empty);
        }

        private void AddRow(int index, ReplayInfo info)
        {
            // The values are read before the row is inserted, so a replay that fails to parse
            // leaves no half-filled row.
            this.dataGridView1.Rows.Insert(index, GetValues(info));
            // The ReplayInfo in Tag is what FindRows, the selection handler and the menu handlers
            // read back.
            this.dataGridView1.Rows[index].Tag = info;
        }

        private static object[] GetValues(ReplayInfo info)
        {
            // The order must match the seven columns; for example, a Version of 24 is shown as
            // 1.24.
            return new object[] { info.IsSaved, info.IsWatched, info.Name, info.Map.GetName(),
                ReplayHelper.TimeSpan2String(info.Length), "1." + info.Version, info.Time };
        }

        /// <summary>
        /// One replay can fill several rows, so every row with the hash is returned, in a separate
        /// list that callers may change the grid while walking.
        /// </summary>
        private List<DataGridViewRow> FindRows(long hash)
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                ReplayInfo info = row.Tag as ReplayInfo;
                if (info != null && info.Hash == hash)
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            List<ReplayInfo> infos = new List<ReplayInfo>();
            foreach (DataGridViewRow row in this.dataGridView1.SelectedRows)
            {
                if (row.Tag != null)
                {
                    infos.Add((ReplayInfo)row.Tag);
                }
            }
            // Rows without a Tag are left out, so this list can be shorter than the selection, or
            // empty.
            PostOffice.SelectedReplayInfos = infos;

            // The details show the current row, or one of the selected rows when the current row
            // is not selected.
            DataGridViewRow shown = this.dataGridView1.CurrentRow;
            if (shown == null || !shown.Selected)
            {
                shown = this.dataGridView1.SelectedRows.Count > 0 ? this.dataGridView1.SelectedRows[0] : null;
            }
            Replay replay = null;
            if (shown != null && shown.Tag != null)
            {
                try
                {
                    replay = ((ReplayInfo)shown.Tag).GetReplay();
                }
                catch (W3gParserException ex)
                {
                    // After a parse failure, replay stays null, so the detail panels clear as if
                    // nothing were selected.
                    Logger.Instance.Exception(ex);
                }
            }
            // Setting the same replay again would reset the checked players.
            if (replay != PostOffice.SelectedReplay)
            {
                PostOffice.SelectedReplay = replay;
            }
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the column header has RowIndex -1 and is ignored.
            if (e.RowIndex >= 0)
            {
                PostOffice.NotifyRequestWatchReplay();
            }
        }

        private void dataGridView1_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Locks the name column again; mnuRename unlocks it only for this one edit.
            this.colName.ReadOnly = true;
            DataGridViewCell cell = this.dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex];
            ReplayInfo info = (ReplayInfo)cell.OwningRow.Tag;
            string name = cell.Value as string;
            // An empty name or the unchanged name renames nothing, and a failed rename shows only
            // the IOException message.
            if (!string.IsNullOrEmpty(name) && name != info.Name)
            {
                try
                {
                    info.RenameTo(name);
                }
                catch (IOException ex)
                {
                    MessageBox.Show(ex.Message, "War3Share");
                }
            }
            // The cell always ends up showing info.Name as it stands after RenameTo has run or
            // failed.
            cell.Value = info.Name;
        }

        private void mnuWatch_Click(object sender, EventArgs e)
        {
            PostOffice.NotifyRequestWatchReplay();
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            PostOffice.NotifyRequestSaveReplays();
        }

        private void mnuNote_Click(object sender, EventArgs e)
        {
            // Notes are requested for the replay shown in the details, not for every selected row.
            PostOffice.NotifyRequestReplayNoting(PostOffice.SelectedReplay);
        }

        private void mnuDownload_Click(object sender, EventArgs e)
        {
            PostOffice.NotifyRequestDownloadMapsAndPatches();
        }

        private void mnuRename_Click(object sender, EventArgs e)
        {
            DataGridViewRow row = this.dataGridView1.CurrentRow;
            if (row != null && row.Tag != null)
            {
                // The name column is editable only from here until CellEndEdit renames.
                this.colName.ReadOnly = false;
                this.dataGridView1.CurrentCell = row.Cells[this.colName.Index];
                this.dataGridView1.BeginEdit(true);
            }
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            // Copied first, because removing rows changes the selection and so replaces
            // PostOffice.SelectedReplayInfos while the loop runs.
            List<ReplayInfo> infos = new List<ReplayInfo>(PostOffice.SelectedReplayInfos);
            // Nothing happens when no row is selected or when the user does not answer Yes.
            if (infos.Count == 0
                || MessageBox.Show(string.Format("确定要删除选中的{0}个录像吗?", infos.Count), "War3Share", MessageBoxButtons.YesNo) != DialogResult.Yes)
            {
                return;
            }
            foreach (ReplayInfo info in infos)
            {
                info.Delete();
                PostOffice.NotifyReplayInfoRemoved(info);
            }
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            if (this.splitContainer1.Width > 0)
            {
                // Saved as a whole percentage: for example, a distance of 250 in a width of 1000
                // stores 25. The width check avoids dividing by zero.
                ClientSettings.DirectoryTreeWidthPercentage = this.splitContainer1.SplitterDistance * 100 / this.splitContainer1.Width;
            }
        }

        private void PostOffice_CurrentDirectoryChanged(object sender, EventArgs e)
        {
            if (this.PostToUIThread<EventArgs>(this.PostOffice_CurrentDirectoryChanged, sender, e))
            {
                return;
            }
            // Saved before listing; a null here records that the saved replays were shown last.
            ClientSettings.LastDirectory = PostOffice.CurrentDirectory;
            this.ListReplays();
        }

        private void PostOffice_GoToDirectory(object sender, GoToDirectoryEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_GoToDirectory, sender, e))
            {
                return;
            }
            this.ShowDirectory(e.Directory);
        }

        private void PostOffice_OpenFileRequested(object sender, OpenFileEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_OpenFileRequested, sender, e))
            {
                return;
            }
            // The search below looks only at the rows that are in the grid at this point.
            this.ShowDirectory(Path.GetDirectoryName(e.FileName));
            // The list holds one folder, so the file name alone finds the row.
            string name = Path.GetFileName(e.FileName);
            foreach (DataGridViewRow row in this.dataGridView1.Rows)
            {
                ReplayInfo info = row.Tag as ReplayInfo;
                // Names are compared ignoring case, and rows without a ReplayInfo are skipped.
                if (info != null && string.Equals(Path.GetFileName(info.GetFilePath()), name, StringComparison.OrdinalIgnoreCase))
                {
                    // Makes the row current and the only selected row, which raises
                    // SelectionChanged and so publishes this replay.
                    this.dataGridView1.CurrentCell = row.Cells[this.colName.Index];
                    this.dataGridView1.ClearSelection();
                    row.Selected = true;
                    break;
                }
            }
        }

        private void PostOffice_ReplaySaved(object sender, ReplayEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_ReplaySaved, sender, e))
            {
                return;
            }
            // Rows are matched by hash, so every row showing this replay is found.
            List<DataGridViewRow> rows = this.FindRows(e.Replay.Hash);
            if (this.ShowingSavedReplays)
            {
                // Newest first, as DataProvider lists them.
                if (rows.Count == 0)
                {
                    // Added at the top only when the replay is not already listed, so saving it
                    // again adds no duplicate.
                    this.AddRow(0, DbReplayInfo.FromReplay(e.Replay));
                }
            }
            else
            {
                foreach (DataGridViewRow row in rows)
                {
                    row.Cells[this.colSaved.Index].Value = true;
                }
            }
        }

        private void PostOffice_SavedReplayDeleted(object sender, SavedReplayDeletedEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_SavedReplayDeleted, sender, e))
            {
                return;
            }
            // In the saved list the matching rows are removed; in a folder list they stay and lose
            // their saved mark.
            foreach (DataGridViewRow row in this.FindRows(e.Hash))
            {
                if (this.ShowingSavedReplays)
                {
                    this.dataGridView1.Rows.Remove(row);
                }
                else
                {
                    row.Cells[this.colSaved.Index].Value = false;
                }
            }
        }

        private void PostOffice_ReplayInfoUpdated(object sender, ReplayInfosEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_ReplayInfoUpdated, sender, e))
            {
                return;
            }
            foreach (ReplayInfo info in e.Data)
            {
                foreach (DataGridViewRow row in this.FindRows(info.Hash))
                {
                    // The row keeps its file, or its saved name and time, and takes the new notes.
                    ((ReplayInfo)row.Tag).UpdateCustomData(info.CustomData);
                    // All seven cells are rewritten from the row's own ReplayInfo after its custom
                    // data changes.
                    row.SetValues(GetValues((ReplayInfo)row.Tag));
                }
            }
        }

        private void PostOffice_ReplayInfoRemoved(object sender, ReplayInfosEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_ReplayInfoRemoved, sender, e))
            {
                return;
            }
            // Walks backwards so RemoveAt does not shift rows still to be checked; removing row 3
            // leaves rows 0 to 2 where they were.
            for (int i = this.dataGridView1.Rows.Count - 1; i >= 0; i--)
            {
                // A row goes when the event's list contains its ReplayInfo, as judged by that
                // list's equality for ReplayInfo.
                if (e.Data.Contains(this.dataGridView1.Rows[i].Tag as ReplayInfo))
                {
                    this.dataGridView1.Rows.RemoveAt(i);
                }
            }
        }

        private void PostOffice_ReplayWatched(object sender, ReplayEventArgs e)
        {
            if (this.PostToUIThread(this.PostOffice_ReplayWatched, sender, e))
            {
                return;
            }
            foreach (DataGridViewRow row in this.FindRows(e.Replay.Hash))
            {
                // Every row of the replay, found by hash, gets its watched mark.
                row.Cells[this.colWatched.Index].Value = true;
            }
        }
    }
}
