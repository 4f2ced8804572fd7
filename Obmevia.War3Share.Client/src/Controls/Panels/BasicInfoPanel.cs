/*
 * Fills a two-column list of labelled facts about the selected replay: game name, map, length,
 * version, game type, host and saver. ClearLastStatus empties the rows, and ShowReplayInfo adds
 * the seven rows in a fixed order inside BeginUpdate/EndUpdate, so the list redraws once.
 */
using System;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// Name, map, length, version, type, host and saver of the selected replay.
    /// </summary>
    public class BasicInfoPanel : ReplayInfomationPanel
    {
        private System.ComponentModel.IContainer components = null;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private void InitializeComponent()
        {
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(300, 264);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "项目";
            this.columnHeader1.Width = 70;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "内容";
            this.columnHeader2.Width = 220;
            // 
            // BasicInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "BasicInfoPanel";
            this.Size = new System.Drawing.Size(300, 264);
            this.ResumeLayout(false);
        }

        #endregion

        public BasicInfoPanel()
        {
            InitializeComponent();
        }

        protected override void ClearLastStatus()
        {
            this.listView1.Items.Clear();
        }

        protected override void ShowReplayInfo()
        {
            Replay r = this.SelectedReplay;
            this.listView1.BeginUpdate();
            AddRow("游戏名称", r.GameName);
            AddRow("地图", r.Map.GetName());
            AddRow("长度", ReplayHelper.TimeSpan2String(r.GameLength));
            // The version is shown with a "1." prefix and the build in brackets, e.g. Version 24
            // and BuildNo 6059 give "1.24 (6059)".
            AddRow("版本", string.Format("1.{0} ({1})", r.Version, r.BuildNo));
            AddRow("类型", r.GameType.ToString());
            // Host and Saver can be null; the row is still added, with a null value instead of a
            // name.
            AddRow("主机", r.Host == null ? null : r.Host.Name);
            AddRow("录像保存者", r.Saver == null ? null : r.Saver.Name);
            this.listView1.EndUpdate();
        }

        /// <summary>
        /// Each row holds the title in the first column and the value as its one subitem.
        /// </summary>
        private void AddRow(string title, string value)
        {
            ListViewItem item = new ListViewItem(title);
            item.SubItems.Add(value);
            this.listView1.Items.Add(item);
        }
    }
}
