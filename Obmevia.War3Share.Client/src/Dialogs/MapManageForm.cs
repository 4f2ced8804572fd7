/*
 * Provides a window for managing the maps stored through DataProvider. It lists them in a grid and
 * lets the user add one map file, import a whole folder, or delete or export the selected rows.
 * Adding and deleting write to DataProvider at once and then rebind the grid from a fresh
 * GetAllMaps table. Folder import runs on a worker thread that saves each map and sends label
 * updates back with Invoke; the form stays disabled until that thread's last Invoke re-enables it.
 * Deletions set a flag so that DataProvider.Vacuum runs when the window closes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using Obmevia.War3Share.Client.DAL;
using System.Text.RegularExpressions;
using System.Threading;
using Obmevia.War3Share.Client.Properties;
using Obmevia.War3Share.W3xParser;

namespace Obmevia.War3Share.Client.Dialogs
{
    using Map = Obmevia.War3Share.W3xParser.Map;
    /// <summary>
    /// 地图管理窗口
    /// </summary>
    class MapManageForm : Form
    {
        /// <summary>
        /// Set by btnDelete_Click once any row is removed and read only in OnClosing, so Vacuum
        /// waits until closing and does not run after each delete.
        /// </summary>
        private bool deleted = false;

        private IContainer components = null;
        private OpenFileDialog openFileDialog1;
        private Button btnDelete;
        private Label lblMessage;
        private Button btnAppendDir;
        private Button btnExport;
        private FolderBrowserDialog folderBrowserDialog1;
        private Button btnAppendMap;
        private DataGridView mapGrid;

        public MapManageForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Icon = Resources.map;

            this.RefreshMaps();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (deleted)
            {
                DataProvider.Instance.Vacuum();
            }
        }

        /// <summary>
        /// 刷新地图列表
        /// </summary>
        private void RefreshMaps()
        {
            // The label's count comes from the same table that is bound, so the two stay in step.
            DataTable table = DataProvider.Instance.GetAllMaps();

            this.mapGrid.DataSource = table;
            this.lblMessage.Text = string.Format("当前共有{0}张地图", table.Rows.Count);
        }

        private void btnAppendDir_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // Disabling the whole form blocks further input while the worker runs; CollectMaps
                // re-enables it at the end.
                this.Enabled = false;
                this.LoadMaps();
            }
        }

        private void btnAppendMap_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Map map = new Map(this.openFileDialog1.FileName);
                    // A false result from SaveMap means the map is already stored.
                    if (DataProvider.Instance.SaveMap(map))
                    {
                        MessageBox.Show("成功地添加了新地图" + map.Name);
                    }
                    else
                    {
                        MessageBox.Show("此地图已经存在.");
                    }
                    this.RefreshMaps();
                }
                catch (ArgumentException ex)
                {
                    // Each failure type from parsing or saving is logged and shown, and the form
                    // stays usable; RefreshMaps is skipped in these cases.
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                }
                catch (IOException ex)
                {
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                }
                catch (System.Security.SecurityException ex)
                {
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                }
                catch (UnauthorizedAccessException ex)
                {
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                }
                catch (ContractBrokenException ex)
                {
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                }
                catch (MpqReader.MpqParserException ex)
                {
                    Logger.Instance.Exception(ex);
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void LoadMaps()
        {
            // The worker reads folderBrowserDialog1.SelectedPath itself; the caller has already
            // disabled the form, so the dialog cannot be reopened meanwhile.
            Thread thread = new Thread(this.CollectMaps);
            thread.Name = "ParseMaps";
            Logger.Instance.Info("try start load maps from directory {0}", this.folderBrowserDialog1.SelectedPath);
            thread.Start();
        }

        private void CollectMaps()
        {
            int count = 0;
            try
            {
                MapCollector collector = new MapCollector(this.folderBrowserDialog1.SelectedPath);

                MethodInvoker deleg = null;
                Map current = null;
                foreach (Map map in collector.GetMaps())
                {
                    current = map;
                    // Parser errors for a single map's save are swallowed here, so one bad map
                    // does not stop the rest of the folder.
                    try
                    {
                        // count is raised before saving, so the final total also includes maps
                        // whose save threw MpqParserException or that were already stored.
                        count++;
                        Logger.Instance.Info("saving map {0}", map.Name);
                        DataProvider.Instance.SaveMap(map);
                        // The delegate is built once and captures the variable current, so each
                        // Invoke shows whichever map was assigned last.
                        if (deleg == null)
                        {
                            deleg = delegate {
                                this.lblMessage.Text = string.Format("正在处理地图{0}...", current.Name);
                            };
                        }
                        // Invoke blocks the worker until the UI thread has updated the label,
                        // because controls may only be touched on their own thread.
                        this.Invoke(deleg);
                    }
                    catch (MpqReader.MpqParserException)
                    {
                    }
                }
            }
            catch (IOException ex)
            {
                // These handlers end the whole import; the message box is shown from the worker
                // thread, and execution still reaches the final Invoke below.
                Logger.Instance.Exception(ex);
                MessageBox.Show(ex.Message);
            }
            catch (System.Security.SecurityException ex)
            {
                Logger.Instance.Exception(ex);
                MessageBox.Show(ex.Message);
            }
            catch (UnauthorizedAccessException ex)
            {
                Logger.Instance.Exception(ex);
                MessageBox.Show(ex.Message);
            }
            catch (ContractBrokenException ex)
            {
                Logger.Instance.Exception(ex);
                MessageBox.Show(ex.Message);
            }

            // Runs after the loop or after a caught failure, re-enabling the form and reloading
            // the grid with whatever was saved.
            this.Invoke(new MethodInvoker(delegate {
                this.lblMessage.Text = string.Format("共解析了{0}张地图..", count);
                this.Enabled = true;

                this.RefreshMaps();
            }));
        }

        private void mapGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Delete and export buttons are shown only while at least one row is selected; both
            // start hidden in InitializeComponent.
            int count = this.mapGrid.Rows.GetRowCount(DataGridViewElementStates.Selected);
            if (count == 0) {
                this.btnDelete.Visible = false;
                this.btnExport.Visible = false;
            } else {
                this.btnDelete.Visible = true;
                this.btnExport.Visible = true;
            }

        }

        private void btnDelete_Click(object sender, EventArgs e) {
            int count = this.mapGrid.Rows.GetRowCount(DataGridViewElementStates.Selected);
            if (count > 0) {
                if (MessageBox.Show("你确定要删除选中的" + count + "张地图吗?", "确认删除", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                    // Each selected row's id cell must hold a long, as the cast requires. The grid
                    // is rebuilt once after the loop, so the refresh does not disturb the loop
                    // over Rows.
                    foreach (DataGridViewRow r in this.mapGrid.Rows) {
                        if (r.Selected) {
                            long id = (long)r.Cells["id"].Value;
                            DataProvider.Instance.DeleteMap(id);
                            this.deleted = true;
                        }
                    }

                    this.RefreshMaps();
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            int count = this.mapGrid.Rows.GetRowCount(DataGridViewElementStates.Selected);
            if (count > 0) {
                // The same folder dialog serves import and export, so the folder chosen here
                // becomes its starting selection next time.
                if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK) {
                    foreach (DataGridViewRow r in this.mapGrid.Rows) {
                        if (r.Selected) {
                            long id = (long)r.Cells["id"].Value;
                            this.SaveMap(id, this.folderBrowserDialog1.SelectedPath);
                        }
                    }
                }
            }
        }

        private void SaveMap(long id, string dir) {
            Map map = DataProvider.Instance.GetMap(id);
            // A null result from GetMap skips that row without a message.
            if (map != null) {
                // Removes the characters Windows forbids in file names; a name made only of those
                // characters falls back to a fixed default name.
                string name = Regex.Replace(map.Name, @"[/\\:*?""<>|]", "");
                if (name.Length == 0) {
                    name = "未命名";
                }

                string path = Path.Combine(dir, name + ".w3x");
                // Appends _1, _2 and so on until a free path is found, e.g. MyMap.w3x, then
                // MyMap_1.w3x, so a file that already exists is not replaced.
                for (int i = 1; File.Exists(path); i++) {
                    path = Path.Combine(dir, name + "_" + i + ".w3x");
                }

                File.WriteAllBytes(path, map.GetData());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid and buttons. The grid is read-only with full-row selection, which the
        /// delete and export handlers rely on when they read each selected row's id cell.
        /// </summary>
        private void InitializeComponent()
        {
            this.openFileDialog1 = new OpenFileDialog();
            this.btnDelete = new Button();
            this.lblMessage = new Label();
            this.btnAppendDir = new Button();
            this.btnExport = new Button();
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.btnAppendMap = new Button();
            this.mapGrid = new DataGridView();
            ((ISupportInitialize)(this.mapGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.DefaultExt = "w3x";
            this.openFileDialog1.Filter = "混乱之治地图(*.w3m)|*.w3m|冰封王座地图(*.w3x)|*.w3x|所有文件(*.*)|*.*";
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnDelete.Location = new Point(217, 326);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(75, 23);
            this.btnDelete.TabIndex = 12;
            this.btnDelete.Text = "删除(&L)";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Visible = false;
            this.btnDelete.Click += new EventHandler(this.btnDelete_Click);
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new Point(11, 338);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(0, 12);
            this.lblMessage.TabIndex = 11;
            // 
            // btnAppendDir
            // 
            this.btnAppendDir.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAppendDir.Location = new Point(387, 326);
            this.btnAppendDir.Name = "btnAppendDir";
            this.btnAppendDir.Size = new Size(94, 23);
            this.btnAppendDir.TabIndex = 9;
            this.btnAppendDir.Text = "添加文件夹(&D)";
            this.btnAppendDir.UseVisualStyleBackColor = true;
            this.btnAppendDir.Click += new EventHandler(this.btnAppendDir_Click);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnExport.Location = new Point(136, 327);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(75, 23);
            this.btnExport.TabIndex = 13;
            this.btnExport.Text = "另存为(&S)";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Visible = false;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // btnAppendMap
            // 
            this.btnAppendMap.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnAppendMap.Location = new Point(298, 327);
            this.btnAppendMap.Name = "btnAppendMap";
            this.btnAppendMap.Size = new Size(83, 23);
            this.btnAppendMap.TabIndex = 10;
            this.btnAppendMap.Text = "添加地图(&M)";
            this.btnAppendMap.UseVisualStyleBackColor = true;
            this.btnAppendMap.Click += new EventHandler(this.btnAppendMap_Click);
            // 
            // mapGrid
            // 
            this.mapGrid.AllowUserToAddRows = false;
            this.mapGrid.AllowUserToDeleteRows = false;
            this.mapGrid.AllowUserToOrderColumns = true;
            this.mapGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.mapGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.mapGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.mapGrid.Location = new Point(13, 11);
            this.mapGrid.Name = "mapGrid";
            this.mapGrid.ReadOnly = true;
            this.mapGrid.RowTemplate.Height = 23;
            this.mapGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.mapGrid.Size = new Size(469, 295);
            this.mapGrid.TabIndex = 8;
            this.mapGrid.SelectionChanged += new EventHandler(this.mapGrid_SelectionChanged);
            // 
            // MapManageForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(493, 360);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.btnAppendDir);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnAppendMap);
            this.Controls.Add(this.mapGrid);
            this.MinimizeBox = false;
            this.Name = "MapManageForm";
            this.Text = "MapManageForm";
            ((ISupportInitialize)(this.mapGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
