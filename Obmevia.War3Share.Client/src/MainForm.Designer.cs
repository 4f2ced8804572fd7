namespace Obmevia.War3Share.Client
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuTool = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAutoRenameSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuMapManage = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAutoRename = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMassSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuStartGame = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuView = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSearch = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuGoDesktop = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuGoReplays = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuOpenFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuChangeVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer121 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer120 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer119 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer118 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer117 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer116 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer115 = new System.Windows.Forms.ToolStripMenuItem();
            this.按键过滤KToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuKeyboardFilter = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDisableWin = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHoldAlt = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuWatchNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCheckUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFaq = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.replaysSelector1 = new Obmevia.War3Share.Client.Controls.ReplaySelector();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.replayDetailInfoView1 = new Obmevia.War3Share.Client.Controls.ReplayDetailsView();
            this.playersPanel1 = new Obmevia.War3Share.Client.Controls.Panels.PlayersPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.basicInfoPanel1 = new Obmevia.War3Share.Client.Controls.Panels.BasicInfoPanel();
            this.replayCommandPanel1 = new Obmevia.War3Share.Client.Controls.ReplayCommandPanel();
            this.statusPanel1 = new Obmevia.War3Share.Client.Controls.StatusPanel();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuRestoreWindow_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuKeyboardFilter_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDisableWin_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHoldAlt_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSetVersion_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer121_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuVer120_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuStartGame_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSettings_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit_Notify = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuTool,
            this.mnuView,
            this.mnuChangeVersion,
            this.按键过滤KToolStripMenuItem,
            this.mnuHelp});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1016, 24);
            this.menuStrip1.TabIndex = 2;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // mnuTool
            // 
            this.mnuTool.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSettings,
            this.mnuAutoRenameSettings,
            this.toolStripMenuItem1,
            this.mnuMapManage,
            this.mnuAutoRename,
            this.mnuMassSave,
            this.toolStripMenuItem2,
            this.mnuStartGame,
            this.toolStripMenuItem3,
            this.mnuExit});
            this.mnuTool.Name = "mnuTool";
            this.mnuTool.Size = new System.Drawing.Size(57, 20);
            this.mnuTool.Text = "工具(&T)";
            // 
            // mnuSettings
            // 
            this.mnuSettings.Name = "mnuSettings";
            this.mnuSettings.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.mnuSettings.Size = new System.Drawing.Size(173, 22);
            this.mnuSettings.Text = "设置...";
            this.mnuSettings.Click += new System.EventHandler(this.mnuSettings_Click);
            // 
            // mnuAutoRenameSettings
            // 
            this.mnuAutoRenameSettings.Name = "mnuAutoRenameSettings";
            this.mnuAutoRenameSettings.Size = new System.Drawing.Size(173, 22);
            this.mnuAutoRenameSettings.Text = "批量改名设置(&A)...";
            this.mnuAutoRenameSettings.Click += new System.EventHandler(this.mnuAutoRenameSettings_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(170, 6);
            // 
            // mnuMapManage
            // 
            this.mnuMapManage.Name = "mnuMapManage";
            this.mnuMapManage.Size = new System.Drawing.Size(173, 22);
            this.mnuMapManage.Text = "地图管理(&M)";
            this.mnuMapManage.Click += new System.EventHandler(this.mnuMapManage_Click);
            // 
            // mnuAutoRename
            // 
            this.mnuAutoRename.Name = "mnuAutoRename";
            this.mnuAutoRename.Size = new System.Drawing.Size(173, 22);
            this.mnuAutoRename.Text = "批量改名(&R)...";
            this.mnuAutoRename.Click += new System.EventHandler(this.mnuAutoRename_Click);
            // 
            // mnuMassSave
            // 
            this.mnuMassSave.Name = "mnuMassSave";
            this.mnuMassSave.Size = new System.Drawing.Size(173, 22);
            this.mnuMassSave.Text = "批量收藏(&F)...";
            this.mnuMassSave.Click += new System.EventHandler(this.mnuMassSave_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(170, 6);
            // 
            // mnuStartGame
            // 
            this.mnuStartGame.Name = "mnuStartGame";
            this.mnuStartGame.ShortcutKeys = System.Windows.Forms.Keys.F9;
            this.mnuStartGame.Size = new System.Drawing.Size(173, 22);
            this.mnuStartGame.Text = "启动魔兽争霸";
            this.mnuStartGame.Click += new System.EventHandler(this.mnuStartGame_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(170, 6);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(173, 22);
            this.mnuExit.Text = "退出(&X)";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // mnuView
            // 
            this.mnuView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuSearch,
            this.mnuGoDesktop,
            this.mnuGoReplays,
            this.mnuOpenFile});
            this.mnuView.Name = "mnuView";
            this.mnuView.Size = new System.Drawing.Size(57, 20);
            this.mnuView.Text = "查看(&V)";
            // 
            // mnuSearch
            // 
            this.mnuSearch.Name = "mnuSearch";
            this.mnuSearch.Size = new System.Drawing.Size(197, 22);
            this.mnuSearch.Text = "录像搜索(&S)";
            this.mnuSearch.Click += new System.EventHandler(this.mnuSearch_Click);
            // 
            // mnuGoDesktop
            // 
            this.mnuGoDesktop.Name = "mnuGoDesktop";
            this.mnuGoDesktop.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
            this.mnuGoDesktop.Size = new System.Drawing.Size(197, 22);
            this.mnuGoDesktop.Text = "转到桌面";
            this.mnuGoDesktop.Click += new System.EventHandler(this.mnuGoDesktop_Click);
            // 
            // mnuGoReplays
            // 
            this.mnuGoReplays.Name = "mnuGoReplays";
            this.mnuGoReplays.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R)));
            this.mnuGoReplays.Size = new System.Drawing.Size(197, 22);
            this.mnuGoReplays.Text = "转到录像文件夹";
            this.mnuGoReplays.Click += new System.EventHandler(this.mnuGoReplays_Click);
            // 
            // mnuOpenFile
            // 
            this.mnuOpenFile.Name = "mnuOpenFile";
            this.mnuOpenFile.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mnuOpenFile.Size = new System.Drawing.Size(197, 22);
            this.mnuOpenFile.Text = "打开录像文件";
            this.mnuOpenFile.Click += new System.EventHandler(this.mnuOpenFile_Click);
            // 
            // mnuChangeVersion
            // 
            this.mnuChangeVersion.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuVer121,
            this.mnuVer120,
            this.mnuVer119,
            this.mnuVer118,
            this.mnuVer117,
            this.mnuVer116,
            this.mnuVer115});
            this.mnuChangeVersion.Name = "mnuChangeVersion";
            this.mnuChangeVersion.Size = new System.Drawing.Size(106, 20);
            this.mnuChangeVersion.Text = "魔兽版本切换(&G)";
            // 
            // mnuVer121
            // 
            this.mnuVer121.Name = "mnuVer121";
            this.mnuVer121.Size = new System.Drawing.Size(96, 22);
            this.mnuVer121.Text = "1.2&1";
            this.mnuVer121.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer120
            // 
            this.mnuVer120.Name = "mnuVer120";
            this.mnuVer120.Size = new System.Drawing.Size(96, 22);
            this.mnuVer120.Text = "1.2&0";
            this.mnuVer120.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer119
            // 
            this.mnuVer119.Name = "mnuVer119";
            this.mnuVer119.Size = new System.Drawing.Size(96, 22);
            this.mnuVer119.Text = "1.19";
            this.mnuVer119.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer118
            // 
            this.mnuVer118.Name = "mnuVer118";
            this.mnuVer118.Size = new System.Drawing.Size(96, 22);
            this.mnuVer118.Text = "1.18";
            this.mnuVer118.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer117
            // 
            this.mnuVer117.Name = "mnuVer117";
            this.mnuVer117.Size = new System.Drawing.Size(96, 22);
            this.mnuVer117.Text = "1.17";
            this.mnuVer117.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer116
            // 
            this.mnuVer116.Name = "mnuVer116";
            this.mnuVer116.Size = new System.Drawing.Size(96, 22);
            this.mnuVer116.Text = "1.16";
            this.mnuVer116.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer115
            // 
            this.mnuVer115.Name = "mnuVer115";
            this.mnuVer115.Size = new System.Drawing.Size(96, 22);
            this.mnuVer115.Text = "1.15";
            this.mnuVer115.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // 按键过滤KToolStripMenuItem
            // 
            this.按键过滤KToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuKeyboardFilter,
            this.toolStripMenuItem4,
            this.mnuDisableWin,
            this.mnuHoldAlt,
            this.toolStripMenuItem8,
            this.mnuWatchNext});
            this.按键过滤KToolStripMenuItem.Name = "按键过滤KToolStripMenuItem";
            this.按键过滤KToolStripMenuItem.Size = new System.Drawing.Size(81, 20);
            this.按键过滤KToolStripMenuItem.Text = "按键过滤(&K)";
            // 
            // mnuKeyboardFilter
            // 
            this.mnuKeyboardFilter.Name = "mnuKeyboardFilter";
            this.mnuKeyboardFilter.Size = new System.Drawing.Size(319, 22);
            this.mnuKeyboardFilter.Text = "启用按键过滤(&K)";
            this.mnuKeyboardFilter.Click += new System.EventHandler(this.mnuKeyboardFilter_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(316, 6);
            // 
            // mnuDisableWin
            // 
            this.mnuDisableWin.Name = "mnuDisableWin";
            this.mnuDisableWin.ShortcutKeyDisplayString = "Ctrl+Shift+Enter(全局)";
            this.mnuDisableWin.Size = new System.Drawing.Size(319, 22);
            this.mnuDisableWin.Text = "禁用Win键";
            this.mnuDisableWin.Click += new System.EventHandler(this.mnuDisableWin_Click);
            // 
            // mnuHoldAlt
            // 
            this.mnuHoldAlt.Name = "mnuHoldAlt";
            this.mnuHoldAlt.ShortcutKeyDisplayString = "Ctrl+Shift+Backspace(全局)";
            this.mnuHoldAlt.Size = new System.Drawing.Size(319, 22);
            this.mnuHoldAlt.Text = "Alt键持续显血";
            this.mnuHoldAlt.Click += new System.EventHandler(this.mnuHoldAlt_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(316, 6);
            // 
            // mnuWatchNext
            // 
            this.mnuWatchNext.Name = "mnuWatchNext";
            this.mnuWatchNext.ShortcutKeyDisplayString = "Ctrl+Shift+Delete(全局)";
            this.mnuWatchNext.Size = new System.Drawing.Size(319, 22);
            this.mnuWatchNext.Text = "观看下一个选中的录像";
            this.mnuWatchNext.Click += new System.EventHandler(this.mnuWatchNext_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCheckUpdate,
            this.mnuFaq,
            this.mnuHistory,
            this.mnuAbout});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(58, 20);
            this.mnuHelp.Text = "帮助(&H)";
            // 
            // mnuCheckUpdate
            // 
            this.mnuCheckUpdate.Name = "mnuCheckUpdate";
            this.mnuCheckUpdate.Size = new System.Drawing.Size(152, 22);
            this.mnuCheckUpdate.Text = "检查新版本(&N)";
            this.mnuCheckUpdate.Click += new System.EventHandler(this.mnuCheckUpdate_Click);
            // 
            // mnuFaq
            // 
            this.mnuFaq.Name = "mnuFaq";
            this.mnuFaq.Size = new System.Drawing.Size(152, 22);
            this.mnuFaq.Text = "常见问题(&Q)";
            this.mnuFaq.Click += new System.EventHandler(this.mnuFaq_Click);
            // 
            // mnuHistory
            // 
            this.mnuHistory.Name = "mnuHistory";
            this.mnuHistory.Size = new System.Drawing.Size(152, 22);
            this.mnuHistory.Text = "版本历史(&S)";
            this.mnuHistory.Click += new System.EventHandler(this.mnuHistory_Click);
            // 
            // mnuAbout
            // 
            this.mnuAbout.Name = "mnuAbout";
            this.mnuAbout.Size = new System.Drawing.Size(152, 22);
            this.mnuAbout.Text = "关于&War3Share";
            this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 24);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.replaysSelector1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2.Controls.Add(this.panel1);
            this.splitContainer1.Size = new System.Drawing.Size(1016, 717);
            this.splitContainer1.SplitterDistance = 233;
            this.splitContainer1.TabIndex = 3;
            // 
            // replaysSelector1
            // 
            this.replaysSelector1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.replaysSelector1.Location = new System.Drawing.Point(0, 0);
            this.replaysSelector1.Name = "replaysSelector1";
            this.replaysSelector1.Size = new System.Drawing.Size(1016, 233);
            this.replaysSelector1.TabIndex = 0;
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.replayDetailInfoView1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.playersPanel1);
            this.splitContainer2.Size = new System.Drawing.Size(716, 480);
            this.splitContainer2.SplitterDistance = 327;
            this.splitContainer2.TabIndex = 1;
            // 
            // replayDetailInfoView1
            // 
            this.replayDetailInfoView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.replayDetailInfoView1.Location = new System.Drawing.Point(0, 0);
            this.replayDetailInfoView1.Name = "replayDetailInfoView1";
            this.replayDetailInfoView1.Size = new System.Drawing.Size(716, 327);
            this.replayDetailInfoView1.TabIndex = 0;
            // 
            // playersPanel1
            // 
            this.playersPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.playersPanel1.Location = new System.Drawing.Point(0, 0);
            this.playersPanel1.Name = "playersPanel1";
            this.playersPanel1.Size = new System.Drawing.Size(716, 149);
            this.playersPanel1.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.basicInfoPanel1);
            this.panel1.Controls.Add(this.replayCommandPanel1);
            this.panel1.Controls.Add(this.statusPanel1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(716, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(300, 480);
            this.panel1.TabIndex = 0;
            // 
            // basicInfoPanel1
            // 
            this.basicInfoPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.basicInfoPanel1.Location = new System.Drawing.Point(0, 0);
            this.basicInfoPanel1.Name = "basicInfoPanel1";
            this.basicInfoPanel1.Size = new System.Drawing.Size(300, 264);
            this.basicInfoPanel1.TabIndex = 2;
            // 
            // replayCommandPanel1
            // 
            this.replayCommandPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.replayCommandPanel1.Location = new System.Drawing.Point(0, 264);
            this.replayCommandPanel1.Name = "replayCommandPanel1";
            this.replayCommandPanel1.Size = new System.Drawing.Size(300, 60);
            this.replayCommandPanel1.TabIndex = 1;
            // 
            // statusPanel1
            // 
            this.statusPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.statusPanel1.Location = new System.Drawing.Point(0, 324);
            this.statusPanel1.Name = "statusPanel1";
            this.statusPanel1.Size = new System.Drawing.Size(300, 156);
            this.statusPanel1.TabIndex = 0;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Text = "War3Share";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuRestoreWindow_Notify,
            this.toolStripMenuItem5,
            this.mnuKeyboardFilter_Notify,
            this.mnuDisableWin_Notify,
            this.mnuHoldAlt_Notify,
            this.toolStripMenuItem6,
            this.mnuSetVersion_Notify,
            this.mnuStartGame_Notify,
            this.mnuSettings_Notify,
            this.toolStripMenuItem7,
            this.mnuExit_Notify});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(292, 198);
            // 
            // mnuRestoreWindow_Notify
            // 
            this.mnuRestoreWindow_Notify.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold);
            this.mnuRestoreWindow_Notify.Name = "mnuRestoreWindow_Notify";
            this.mnuRestoreWindow_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuRestoreWindow_Notify.Text = "恢复窗口(&R)";
            this.mnuRestoreWindow_Notify.Click += new System.EventHandler(this.mnuRestoreWindow_Notify_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(288, 6);
            // 
            // mnuKeyboardFilter_Notify
            // 
            this.mnuKeyboardFilter_Notify.Name = "mnuKeyboardFilter_Notify";
            this.mnuKeyboardFilter_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuKeyboardFilter_Notify.Text = "启用按键过滤(&K)";
            this.mnuKeyboardFilter_Notify.Click += new System.EventHandler(this.mnuKeyboardFilter_Click);
            // 
            // mnuDisableWin_Notify
            // 
            this.mnuDisableWin_Notify.Name = "mnuDisableWin_Notify";
            this.mnuDisableWin_Notify.ShortcutKeyDisplayString = "Ctrl+Shift+Enter(全局)";
            this.mnuDisableWin_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuDisableWin_Notify.Text = "禁用Win键";
            this.mnuDisableWin_Notify.Click += new System.EventHandler(this.mnuDisableWin_Click);
            // 
            // mnuHoldAlt_Notify
            // 
            this.mnuHoldAlt_Notify.Name = "mnuHoldAlt_Notify";
            this.mnuHoldAlt_Notify.ShortcutKeyDisplayString = "Ctrl+Shift+Backspace(全局)";
            this.mnuHoldAlt_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuHoldAlt_Notify.Text = "Alt键开关模式";
            this.mnuHoldAlt_Notify.Click += new System.EventHandler(this.mnuHoldAlt_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(288, 6);
            // 
            // mnuSetVersion_Notify
            // 
            this.mnuSetVersion_Notify.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuVer121_Notify,
            this.mnuVer120_Notify});
            this.mnuSetVersion_Notify.Name = "mnuSetVersion_Notify";
            this.mnuSetVersion_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuSetVersion_Notify.Text = "切换魔兽争霸版本(&G)";
            // 
            // mnuVer121_Notify
            // 
            this.mnuVer121_Notify.Name = "mnuVer121_Notify";
            this.mnuVer121_Notify.Size = new System.Drawing.Size(96, 22);
            this.mnuVer121_Notify.Text = "1.2&1";
            this.mnuVer121_Notify.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuVer120_Notify
            // 
            this.mnuVer120_Notify.Name = "mnuVer120_Notify";
            this.mnuVer120_Notify.Size = new System.Drawing.Size(96, 22);
            this.mnuVer120_Notify.Text = "1.2&0";
            this.mnuVer120_Notify.Click += new System.EventHandler(this.mnuChangeVersions_Click);
            // 
            // mnuStartGame_Notify
            // 
            this.mnuStartGame_Notify.Name = "mnuStartGame_Notify";
            this.mnuStartGame_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuStartGame_Notify.Text = "启动游戏(&W)";
            this.mnuStartGame_Notify.Click += new System.EventHandler(this.mnuStartGame_Click);
            // 
            // mnuSettings_Notify
            // 
            this.mnuSettings_Notify.Name = "mnuSettings_Notify";
            this.mnuSettings_Notify.ShortcutKeyDisplayString = "Ctrl+S";
            this.mnuSettings_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuSettings_Notify.Text = "设置";
            this.mnuSettings_Notify.Click += new System.EventHandler(this.mnuSettings_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(288, 6);
            // 
            // mnuExit_Notify
            // 
            this.mnuExit_Notify.Name = "mnuExit_Notify";
            this.mnuExit_Notify.Size = new System.Drawing.Size(291, 22);
            this.mnuExit_Notify.Text = "退出(&X)";
            this.mnuExit_Notify.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1016, 741);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.Text = "War3Share";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuTool;
        private System.Windows.Forms.ToolStripMenuItem mnuMapManage;
        private System.Windows.Forms.ToolStripMenuItem mnuSettings;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Obmevia.War3Share.Client.Controls.Panels.PlayersPanel playersPanel1;
        private System.Windows.Forms.Panel panel1;
        private Obmevia.War3Share.Client.Controls.Panels.BasicInfoPanel basicInfoPanel1;
        private Obmevia.War3Share.Client.Controls.ReplayCommandPanel replayCommandPanel1;
        private Obmevia.War3Share.Client.Controls.StatusPanel statusPanel1;
        private System.Windows.Forms.ToolStripMenuItem mnuAutoRenameSettings;
        private System.Windows.Forms.ToolStripMenuItem mnuAutoRename;
        private System.Windows.Forms.ToolStripMenuItem mnuStartGame;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuFaq;
        private System.Windows.Forms.ToolStripMenuItem mnuHistory;
        private System.Windows.Forms.ToolStripMenuItem mnuCheckUpdate;
        private System.Windows.Forms.ToolStripMenuItem mnuAbout;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuRestoreWindow_Notify;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem mnuKeyboardFilter_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuDisableWin_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuHoldAlt_Notify;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem mnuSetVersion_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuVer121_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuVer120_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuStartGame_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuSettings_Notify;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem mnuExit_Notify;
        private System.Windows.Forms.ToolStripMenuItem mnuMassSave;
        private System.Windows.Forms.ToolStripMenuItem mnuView;
        private System.Windows.Forms.ToolStripMenuItem mnuSearch;
        private System.Windows.Forms.ToolStripMenuItem mnuGoDesktop;
        private System.Windows.Forms.ToolStripMenuItem mnuGoReplays;
        private System.Windows.Forms.ToolStripMenuItem mnuOpenFile;
        private Obmevia.War3Share.Client.Controls.ReplayDetailsView replayDetailInfoView1;
        private Obmevia.War3Share.Client.Controls.ReplaySelector replaysSelector1;
        private System.Windows.Forms.ToolStripMenuItem mnuChangeVersion;
        private System.Windows.Forms.ToolStripMenuItem mnuVer121;
        private System.Windows.Forms.ToolStripMenuItem mnuVer120;
        private System.Windows.Forms.ToolStripMenuItem mnuVer119;
        private System.Windows.Forms.ToolStripMenuItem mnuVer118;
        private System.Windows.Forms.ToolStripMenuItem mnuVer117;
        private System.Windows.Forms.ToolStripMenuItem mnuVer116;
        private System.Windows.Forms.ToolStripMenuItem mnuVer115;
        private System.Windows.Forms.ToolStripMenuItem 按键过滤KToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuKeyboardFilter;
        private System.Windows.Forms.ToolStripMenuItem mnuDisableWin;
        private System.Windows.Forms.ToolStripMenuItem mnuHoldAlt;
        private System.Windows.Forms.ToolStripMenuItem mnuWatchNext;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
    }
}
