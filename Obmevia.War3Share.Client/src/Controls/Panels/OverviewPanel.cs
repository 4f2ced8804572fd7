/*
 * Shows the selected replay as a bold name line, a settings line and a tree with one node per team
 * and one child node per player. ShowReplayInfo builds these after the base panel's
 * RefreshInfomation has emptied them through ClearLastStatus. NeedRefresh also compares
 * resultShown with ClientSettings.ShowPlayResult, and OnLoad hooks SelectionChanged to that
 * setting, so toggling it rebuilds the tree with or without team results. Observer teams list
 * plain player names, with no result, race, APM or colour.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// Summary of the selected replay: its settings and its teams with their players and results.
    /// </summary>
    public class OverviewPanel : ReplayInfomationPanel
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblName;
        private Label lblSettings;
        private TreeView treeView1;
        /// <summary>
        /// The ShowPlayResult value the current tree was drawn with; NeedRefresh compares it to the
        /// live setting.
        /// </summary>
        private bool resultShown;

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
            this.lblName = new System.Windows.Forms.Label();
            this.lblSettings = new System.Windows.Forms.Label();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(3, 6);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(0, 12);
            this.lblName.TabIndex = 0;
            // 
            // lblSettings
            // 
            this.lblSettings.AutoSize = true;
            this.lblSettings.Location = new System.Drawing.Point(3, 26);
            this.lblSettings.Name = "lblSettings";
            this.lblSettings.Size = new System.Drawing.Size(0, 12);
            this.lblSettings.TabIndex = 1;
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.Location = new System.Drawing.Point(3, 46);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(555, 300);
            this.treeView1.TabIndex = 2;
            // 
            // OverviewPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.lblSettings);
            this.Controls.Add(this.lblName);
            this.Name = "OverviewPanel";
            this.Size = new System.Drawing.Size(561, 349);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public OverviewPanel()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Subscribed after base.OnLoad, which has already done the first refresh; later
            // toggles arrive through SelectionChanged, which moves the refresh to the UI thread
            // when needed.
            ClientSettings.ShowPlayResultChanged += this.SelectionChanged;
        }

        protected override bool NeedRefresh()
        {
            // For example, when the tree was drawn with resultShown false and the setting is now
            // true, this returns true even though the same replay is still selected.
            return base.NeedRefresh() || this.resultShown != ClientSettings.ShowPlayResult;
        }

        protected override void ClearLastStatus()
        {
            this.lblName.Text = null;
            this.lblSettings.Text = null;
            this.treeView1.Nodes.Clear();
        }

        protected override void ShowReplayInfo()
        {
            // RefreshInfomation calls this only when the selected replay is not null, so r needs
            // no check here.
            Replay r = this.SelectedReplay;
            // Results are hidden when the user does not want to know who won before watching.
            this.resultShown = ClientSettings.ShowPlayResult;
            this.lblName.Text = r.GetName();

            StringBuilder sb = new StringBuilder();
            // The fields are separated by four spaces; the DotA mode is appended below only for
            // DotA replays.
            sb.AppendFormat("模式: {0}    类型: {1}    长度: {2}", r.PlayType, r.GameType, ReplayHelper.TimeSpan2String(r.GameLength));
            if (r.IsDota)
            {
                sb.AppendFormat("    DotA模式: {0}", r.DotaMode);
            }
            this.lblSettings.Text = sb.ToString();

            // BeginUpdate and EndUpdate stop the tree from repainting after every added node.
            this.treeView1.BeginUpdate();
            foreach (Team t in r.Teams)
            {
                // Observer teams get no number and never a result; other teams show the result in
                // brackets only while results are shown.
                string text = t.IsObserver ? "观看者" : "队伍 " + t.TeamNo;
                if (!t.IsObserver && this.resultShown)
                {
                    text += " (" + t.Result + ")";
                }
                TreeNode teamNode = new TreeNode(text);
                foreach (Player p in t.Players)
                {
                    string name = p.IsComputer ? p.Name + " (电脑)" : p.Name;
                    // On playing teams the node adds race and APM formatted with N0, so an APM of
                    // 180.4 shows as 180.
                    TreeNode playerNode = new TreeNode(t.IsObserver ? name
                        : string.Format("{0}  {1}  APM {2:N0}", name, p.Race, p.Apm));
                    if (!t.IsObserver)
                    {
                        // The colour is looked up by the name of p.Color, so it only gives a real
                        // colour when that name is also a known System.Drawing colour name.
                        playerNode.ForeColor = Color.FromName(p.Color.ToString());
                    }
                    teamNode.Nodes.Add(playerNode);
                }
                this.treeView1.Nodes.Add(teamNode);
            }
            // Expanded after all nodes exist, so every team shows its players at once.
            this.treeView1.ExpandAll();
            this.treeView1.EndUpdate();
        }
    }
}
