namespace Obmevia.War3Share.Client.Controls.Panels
{
    partial class PlayersPanel
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.colPlayer = new System.Windows.Forms.ColumnHeader();
            this.colController = new System.Windows.Forms.ColumnHeader();
            this.colRace = new System.Windows.Forms.ColumnHeader();
            this.colTeam = new System.Windows.Forms.ColumnHeader();
            this.colHandicap = new System.Windows.Forms.ColumnHeader();
            this.colActions = new System.Windows.Forms.ColumnHeader();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.colApm = new System.Windows.Forms.ColumnHeader();
            this.colKills = new System.Windows.Forms.ColumnHeader();
            this.colDeaths = new System.Windows.Forms.ColumnHeader();
            this.colCreeps = new System.Windows.Forms.ColumnHeader();
            this.colDenies = new System.Windows.Forms.ColumnHeader();
            this.colWinLose = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.lblPlayerTitle = new System.Windows.Forms.Label();
            this.lblObservers = new System.Windows.Forms.Label();
            this.lblMoreReplays = new System.Windows.Forms.Label();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = (System.Windows.Forms.AnchorStyles)(((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.CheckBoxes = true;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colPlayer,
            this.colController,
            this.colRace,
            this.colTeam,
            this.colHandicap,
            this.colActions,
            this.colTime,
            this.colApm,
            this.colKills,
            this.colDeaths,
            this.colCreeps,
            this.colDenies,
            this.colWinLose});
            this.listView1.Location = new System.Drawing.Point(3, 24);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(503, 86);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.listView1_ItemChecked);
            // 
            // colPlayer
            // 
            this.colPlayer.Text = "玩家";
            this.colPlayer.Width = 40;
            // 
            // colController
            // 
            this.colController.Text = "控制者";
            this.colController.Width = 50;
            // 
            // colRace
            // 
            this.colRace.Text = "种族";
            this.colRace.Width = 40;
            // 
            // colTeam
            // 
            this.colTeam.Text = "队伍";
            this.colTeam.Width = 40;
            // 
            // colHandicap
            // 
            this.colHandicap.Text = "生命值";
            this.colHandicap.Width = 50;
            // 
            // colActions
            // 
            this.colActions.Text = "操作";
            this.colActions.Width = 40;
            // 
            // colTime
            // 
            this.colTime.Text = "游戏时间";
            // 
            // colApm
            // 
            this.colApm.Text = "APM";
            this.colApm.Width = 40;
            // 
            // colKills
            // 
            this.colKills.Text = "杀将";
            this.colKills.Width = 40;
            // 
            // colDeaths
            // 
            this.colDeaths.Text = "死亡";
            this.colDeaths.Width = 40;
            // 
            // colCreeps
            // 
            this.colCreeps.Text = "杀怪";
            this.colCreeps.Width = 40;
            // 
            // colDenies
            // 
            this.colDenies.Text = "反补";
            this.colDenies.Width = 40;
            // 
            // colWinLose
            // 
            this.colWinLose.Text = "胜负";
            this.colWinLose.Width = 40;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopy});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(137, 26);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new System.Drawing.Size(136, 22);
            this.mnuCopy.Text = "复制信息(&C)";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // lblPlayerTitle
            // 
            this.lblPlayerTitle.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblPlayerTitle.Location = new System.Drawing.Point(3, 8);
            this.lblPlayerTitle.Name = "lblPlayerTitle";
            this.lblPlayerTitle.Size = new System.Drawing.Size(50, 16);
            this.lblPlayerTitle.TabIndex = 1;
            this.lblPlayerTitle.Text = "玩家";
            this.lblPlayerTitle.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblObservers
            // 
            this.lblObservers.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblObservers.AutoSize = true;
            this.lblObservers.Location = new System.Drawing.Point(3, 113);
            this.lblObservers.Name = "lblObservers";
            this.lblObservers.Size = new System.Drawing.Size(47, 12);
            this.lblObservers.TabIndex = 2;
            this.lblObservers.Text = "观看者:";
            // 
            // lblMoreReplays
            // 
            this.lblMoreReplays.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMoreReplays.AutoSize = true;
            this.lblMoreReplays.Location = new System.Drawing.Point(1, 130);
            this.lblMoreReplays.Name = "lblMoreReplays";
            this.lblMoreReplays.Size = new System.Drawing.Size(59, 12);
            this.lblMoreReplays.TabIndex = 3;
            this.lblMoreReplays.Text = "更多录像:";
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new System.Drawing.Point(458, 3);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(48, 16);
            this.chkSelectAll.TabIndex = 4;
            this.chkSelectAll.Text = "全选";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // PlayersPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.lblMoreReplays);
            this.Controls.Add(this.lblObservers);
            this.Controls.Add(this.lblPlayerTitle);
            this.Controls.Add(this.listView1);
            this.Name = "PlayersPanel";
            this.Size = new System.Drawing.Size(509, 147);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Label lblPlayerTitle;
        private System.Windows.Forms.ColumnHeader colPlayer;
        private System.Windows.Forms.ColumnHeader colRace;
        private System.Windows.Forms.ColumnHeader colTeam;
        private System.Windows.Forms.ColumnHeader colActions;
        private System.Windows.Forms.ColumnHeader colTime;
        private System.Windows.Forms.ColumnHeader colApm;
        private System.Windows.Forms.ColumnHeader colKills;
        private System.Windows.Forms.ColumnHeader colDeaths;
        private System.Windows.Forms.ColumnHeader colCreeps;
        private System.Windows.Forms.ColumnHeader colDenies;
        private System.Windows.Forms.ColumnHeader colWinLose;
        private System.Windows.Forms.ColumnHeader colController;
        private System.Windows.Forms.ColumnHeader colHandicap;
        private System.Windows.Forms.Label lblObservers;
        private System.Windows.Forms.Label lblMoreReplays;
        private System.Windows.Forms.CheckBox chkSelectAll;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuCopy;
    }
}
