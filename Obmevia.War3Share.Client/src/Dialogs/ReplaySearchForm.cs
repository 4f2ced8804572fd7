using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;

namespace Obmevia.War3Share.Client.Dialogs
{
    /// <summary>
    /// 搜索收藏的录像: by words in the name (players and map are in it), by map and by the time
    /// saved. Choosing a match makes it the main window's selection.
    /// </summary>
    public class ReplaySearchForm : Form
    {
        #region windows form designer

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private TextBox txtKeywords;
        private ComboBox cboMap;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnSearch;
        private ListView lvResults;
        private ColumnHeader colName;
        private ColumnHeader colMap;
        private ColumnHeader colLength;
        private ColumnHeader colTime;
        private Label lblMessage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtKeywords = new System.Windows.Forms.TextBox();
            this.cboMap = new System.Windows.Forms.ComboBox();
            this.dtpFrom = new System.Windows.Forms.DateTimePicker();
            this.dtpTo = new System.Windows.Forms.DateTimePicker();
            this.btnSearch = new System.Windows.Forms.Button();
            this.lvResults = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colMap = new System.Windows.Forms.ColumnHeader();
            this.colLength = new System.Windows.Forms.ColumnHeader();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "关键字:";
            // 
            // txtKeywords
            // 
            this.txtKeywords.Location = new System.Drawing.Point(76, 12);
            this.txtKeywords.Name = "txtKeywords";
            this.txtKeywords.Size = new System.Drawing.Size(200, 21);
            this.txtKeywords.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(290, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(41, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "地图:";
            // 
            // cboMap
            // 
            this.cboMap.FormattingEnabled = true;
            this.cboMap.Location = new System.Drawing.Point(337, 12);
            this.cboMap.Name = "cboMap";
            this.cboMap.Size = new System.Drawing.Size(200, 20);
            this.cboMap.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "收藏时间:";
            // 
            // dtpFrom
            // 
            this.dtpFrom.Checked = false;
            this.dtpFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpFrom.Location = new System.Drawing.Point(76, 39);
            this.dtpFrom.Name = "dtpFrom";
            this.dtpFrom.ShowCheckBox = true;
            this.dtpFrom.Size = new System.Drawing.Size(200, 21);
            this.dtpFrom.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(290, 43);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(17, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "至";
            // 
            // dtpTo
            // 
            this.dtpTo.Checked = false;
            this.dtpTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpTo.Location = new System.Drawing.Point(337, 39);
            this.dtpTo.Name = "dtpTo";
            this.dtpTo.ShowCheckBox = true;
            this.dtpTo.Size = new System.Drawing.Size(200, 21);
            this.dtpTo.TabIndex = 7;
            // 
            // btnSearch
            // 
            this.btnSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSearch.Location = new System.Drawing.Point(553, 10);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 23);
            this.btnSearch.TabIndex = 8;
            this.btnSearch.Text = "搜索(&S)";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // lvResults
            // 
            this.lvResults.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvResults.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colName,
            this.colMap,
            this.colLength,
            this.colTime});
            this.lvResults.FullRowSelect = true;
            this.lvResults.HideSelection = false;
            this.lvResults.Location = new System.Drawing.Point(12, 70);
            this.lvResults.MultiSelect = false;
            this.lvResults.Name = "lvResults";
            this.lvResults.Size = new System.Drawing.Size(616, 290);
            this.lvResults.TabIndex = 9;
            this.lvResults.UseCompatibleStateImageBehavior = false;
            this.lvResults.View = System.Windows.Forms.View.Details;
            this.lvResults.SelectedIndexChanged += new System.EventHandler(this.lvResults_SelectedIndexChanged);
            // 
            // colName
            // 
            this.colName.Text = "名称";
            this.colName.Width = 300;
            // 
            // colMap
            // 
            this.colMap.Text = "地图";
            this.colMap.Width = 140;
            // 
            // colLength
            // 
            this.colLength.Text = "时长";
            this.colLength.Width = 60;
            // 
            // colTime
            // 
            this.colTime.Text = "收藏时间";
            this.colTime.Width = 110;
            // 
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(12, 368);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(0, 12);
            this.lblMessage.TabIndex = 10;
            // 
            // ReplaySearchForm
            // 
            this.AcceptButton = this.btnSearch;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(640, 389);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtKeywords);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboMap);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.dtpFrom);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dtpTo);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.lvResults);
            this.Controls.Add(this.lblMessage);
            this.Name = "ReplaySearchForm";
            this.Text = "搜索收藏的录像";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public ReplaySearchForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            List<string> maps = new List<string>();
            foreach (ReplayInfo info in DataProvider.Instance.GetSavedReplays(0))
            {
                string map = info.Map.GetName();
                if (!maps.Contains(map))
                {
                    maps.Add(map);
                }
            }
            maps.Sort();
            this.cboMap.Items.AddRange(maps.ToArray());
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            string[] words = this.txtKeywords.Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            string map = this.cboMap.Text.Trim();
            this.lvResults.BeginUpdate();
            this.lvResults.Items.Clear();
            foreach (ReplayInfo info in DataProvider.Instance.GetSavedReplays(0))
            {
                if (this.Matches(info, words, map))
                {
                    ListViewItem item = new ListViewItem(new string[] { info.Name, info.Map.GetName(), ReplayHelper.TimeSpan2String(info.Length), info.Time.ToString("yyyy-MM-dd HH:mm") });
                    item.Tag = info;
                    this.lvResults.Items.Add(item);
                }
            }
            this.lvResults.EndUpdate();
            this.lblMessage.Text = string.Format("找到{0}个录像", this.lvResults.Items.Count);
        }

        /// <summary>
        /// Every word must be in the name and the map text in the map's name, both ignoring case;
        /// a checked date bounds the time saved, whole days included.
        /// </summary>
        private bool Matches(ReplayInfo info, string[] words, string map)
        {
            foreach (string word in words)
            {
                if (info.Name.IndexOf(word, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    return false;
                }
            }
            if (map.Length > 0 && info.Map.GetName().IndexOf(map, StringComparison.OrdinalIgnoreCase) < 0)
            {
                return false;
            }
            if (this.dtpFrom.Checked && info.Time < this.dtpFrom.Value.Date)
            {
                return false;
            }
            return !(this.dtpTo.Checked && info.Time >= this.dtpTo.Value.Date.AddDays(1));
        }

        private void lvResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.lvResults.SelectedItems.Count == 0)
            {
                return;
            }
            ReplayInfo info = (ReplayInfo)this.lvResults.SelectedItems[0].Tag;
            PostOffice.SelectedReplayInfos = new List<ReplayInfo>(new ReplayInfo[] { info });
            PostOffice.SelectedReplay = info.GetReplay();
        }
    }
}
