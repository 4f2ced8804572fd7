/*
 * A modal options dialog for a replay client covering the game path, launch options, patch
 * download triggers, replay folder watching, system integration and list display. The designer
 * code builds the controls, then OnLoad fills them from the shared ClientSettings. Two change
 * handlers keep dependent check boxes enabled or disabled while the user edits. The OK and Apply
 * buttons both run Apply, which sets the path first and stops before anything else is written if
 * the path is rejected. Cancel closes through its DialogResult without calling Apply, so
 * ClientSettings is left as it was loaded.
 */
using System;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Exceptions;
using Obmevia.War3Share.Client.Properties;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Dialogs
{
    /// <summary>
    /// Options dialog. OnLoad copies ClientSettings into the controls, and Apply writes them back
    /// and saves.
    /// </summary>
    public class SettingsForm : Form
    {
        /// <summary>
        ///   Required designer variable.
        ///   需要的设计器员
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// When checked, this box overrides the three download trigger boxes: they are disabled,
        /// and Apply stores DownloadAts.None regardless of their state.
        /// </summary>
        private CheckBox chkNeverDownload;
        private TextBox txtWar3Path;
        private CheckBox chkManual;
        private CheckBox chkWatchReplay;
        private CheckBox chkSelectReplay;
        private GroupBox groupBox4;
        private GroupBox groupBox3;
        private FolderBrowserDialog folderBrowserDialog1;
        private GroupBox groupBox2;
        private Button btnBrowse;
        private CheckBox chkOpenGLMode;
        private GroupBox groupBox1;
        private CheckBox chkWindowMode;
        private Button btnCancel;
        private Button btnOK;
        private CheckBox chkShowResult;
        private CheckBox chkAutoKill;
        private CheckBox chkShowIcons;
        private Button btnApply;
        private GroupBox groupBox5;
        private CheckBox chkAutoRename;
        private CheckBox chkAutoSave;
        private GroupBox groupBox6;
        private CheckBox chkOpenWithWar3Share;
        private CheckBox chkAssociation;
        private CheckBox chkAutoRun;
        /// <summary>
        /// These display strings also serve as the keys that map combo items to Race in OnLoad and
        /// Apply, so any text change applies to both places.
        /// </summary>
        private const string Human = "人族";
        private const string Orc = "兽人族";
        private const string NightElf = "暗夜精灵";
        private const string Undead = "不死族";
        /// <summary>
        /// Enabled only while chkAutoSave or chkAutoRename is checked; OnLoad and
        /// ReplayWatchChanged both keep this rule.
        /// </summary>
        private CheckBox chkIgnoreShortReplays;
        private Label label1;
        private ComboBox cmbMyRace;
        private ToolTip toolTip1;
        private Label label3;
        /// <summary>
        /// The designer sets the range to 0..2000 with a step of 50 and a default of 100; Apply
        /// casts Value straight to int.
        /// </summary>
        private NumericUpDown numMaxCountInList;
        private Label label2;

        #region Windows Form Designer generated code

        /// <summary>
        ///   Clean up any resources being used.
        ///   清除正在使用的资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components holds toolTip1, because the tooltip is created with it as its container,
            // so disposing components also releases the tooltip.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        ///   设计器支持所需的方法
        ///   不要更改这个方法的内容
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            chkNeverDownload = new CheckBox();
            txtWar3Path = new TextBox();
            chkManual = new CheckBox();
            chkWatchReplay = new CheckBox();
            chkSelectReplay = new CheckBox();
            groupBox4 = new GroupBox();
            label3 = new Label();
            numMaxCountInList = new NumericUpDown();
            label2 = new Label();
            chkShowIcons = new CheckBox();
            chkShowResult = new CheckBox();
            chkAutoRun = new CheckBox();
            groupBox3 = new GroupBox();
            folderBrowserDialog1 = new FolderBrowserDialog();
            groupBox2 = new GroupBox();
            cmbMyRace = new ComboBox();
            label1 = new Label();
            btnBrowse = new Button();
            chkOpenGLMode = new CheckBox();
            groupBox1 = new GroupBox();
            chkAutoKill = new CheckBox();
            chkWindowMode = new CheckBox();
            btnCancel = new Button();
            btnOK = new Button();
            btnApply = new Button();
            groupBox5 = new GroupBox();
            chkIgnoreShortReplays = new CheckBox();
            chkAutoRename = new CheckBox();
            chkAutoSave = new CheckBox();
            groupBox6 = new GroupBox();
            chkOpenWithWar3Share = new CheckBox();
            chkAssociation = new CheckBox();
            toolTip1 = new ToolTip(components);
            groupBox4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numMaxCountInList)).BeginInit();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox5.SuspendLayout();
            groupBox6.SuspendLayout();
            SuspendLayout();
            // 
            // chkNeverDownload
            // 
            chkNeverDownload.AutoSize = true;
            chkNeverDownload.Location = new System.Drawing.Point(6, 42);
            chkNeverDownload.Name = "chkNeverDownload";
            chkNeverDownload.Size = new System.Drawing.Size(96, 16);
            chkNeverDownload.TabIndex = 3;
            chkNeverDownload.Text = "永远不要下载";
            chkNeverDownload.UseVisualStyleBackColor = true;
            chkNeverDownload.CheckedChanged += chkNeverDownload_CheckedChanged;
            // 
            // txtWar3Path
            // 
            txtWar3Path.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            txtWar3Path.Location = new System.Drawing.Point(8, 22);
            txtWar3Path.Name = "txtWar3Path";
            txtWar3Path.Size = new System.Drawing.Size(285, 21);
            txtWar3Path.TabIndex = 0;
            // 
            // chkManual
            // 
            chkManual.AutoSize = true;
            chkManual.Location = new System.Drawing.Point(186, 21);
            chkManual.Name = "chkManual";
            chkManual.Size = new System.Drawing.Size(132, 16);
            chkManual.TabIndex = 2;
            chkManual.Text = "手工切换游戏版本时";
            chkManual.UseVisualStyleBackColor = true;
            // 
            // chkWatchReplay
            // 
            chkWatchReplay.AutoSize = true;
            chkWatchReplay.Location = new System.Drawing.Point(96, 20);
            chkWatchReplay.Name = "chkWatchReplay";
            chkWatchReplay.Size = new System.Drawing.Size(84, 16);
            chkWatchReplay.TabIndex = 1;
            chkWatchReplay.Text = "观看录像时";
            chkWatchReplay.UseVisualStyleBackColor = true;
            // 
            // chkSelectReplay
            // 
            chkSelectReplay.AutoSize = true;
            chkSelectReplay.Location = new System.Drawing.Point(6, 20);
            chkSelectReplay.Name = "chkSelectReplay";
            chkSelectReplay.Size = new System.Drawing.Size(84, 16);
            chkSelectReplay.TabIndex = 0;
            chkSelectReplay.Text = "选择录像时";
            chkSelectReplay.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            groupBox4.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox4.Controls.Add(label3);
            groupBox4.Controls.Add(numMaxCountInList);
            groupBox4.Controls.Add(label2);
            groupBox4.Controls.Add(chkShowIcons);
            groupBox4.Controls.Add(chkShowResult);
            groupBox4.Location = new System.Drawing.Point(12, 398);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new System.Drawing.Size(399, 70);
            groupBox4.TabIndex = 5;
            groupBox4.TabStop = false;
            groupBox4.Text = "其它选项";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(213, 46);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(65, 12);
            label3.TabIndex = 4;
            label3.Text = "条录像信息";
            toolTip1.SetToolTip(label3, "避免录像太多时软件运行速度缓慢.");
            // 
            // numMaxCountInList
            // 
            numMaxCountInList.Increment = new decimal(new int[] { 50, 0, 0, 0 });
            numMaxCountInList.Location = new System.Drawing.Point(151, 42);
            numMaxCountInList.Maximum = new decimal(new int[] { 2000, 0, 0, 0 });
            numMaxCountInList.Name = "numMaxCountInList";
            numMaxCountInList.Size = new System.Drawing.Size(56, 21);
            numMaxCountInList.TabIndex = 3;
            toolTip1.SetToolTip(numMaxCountInList, "避免录像太多时软件运行速度缓慢. 0 代表不限制.");
            numMaxCountInList.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(8, 46);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(137, 12);
            label2.TabIndex = 2;
            label2.Text = "录像收藏里最多同时显示";
            toolTip1.SetToolTip(label2, "避免录像太多时软件运行速度缓慢.");
            // 
            // chkShowIcons
            // 
            chkShowIcons.AutoSize = true;
            chkShowIcons.Location = new System.Drawing.Point(11, 20);
            chkShowIcons.Name = "chkShowIcons";
            chkShowIcons.Size = new System.Drawing.Size(96, 16);
            chkShowIcons.TabIndex = 0;
            chkShowIcons.Text = "显示单位图标";
            toolTip1.SetToolTip(chkShowIcons, "是否显示英雄,技能,物品等图标.");
            chkShowIcons.UseVisualStyleBackColor = true;
            // 
            // chkShowResult
            // 
            chkShowResult.AutoSize = true;
            chkShowResult.Location = new System.Drawing.Point(115, 20);
            chkShowResult.Name = "chkShowResult";
            chkShowResult.Size = new System.Drawing.Size(72, 16);
            chkShowResult.TabIndex = 1;
            chkShowResult.Text = "显示胜负";
            toolTip1.SetToolTip(chkShowResult, "是否显示录像里玩家的胜负结果.");
            chkShowResult.UseVisualStyleBackColor = true;
            // 
            // chkAutoRun
            // 
            chkAutoRun.AutoSize = true;
            chkAutoRun.Location = new System.Drawing.Point(6, 61);
            chkAutoRun.Name = "chkAutoRun";
            chkAutoRun.Size = new System.Drawing.Size(204, 16);
            chkAutoRun.TabIndex = 2;
            chkAutoRun.Text = "登录Windows时自动运行War3Share";
            chkAutoRun.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            groupBox3.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox3.Controls.Add(chkNeverDownload);
            groupBox3.Controls.Add(chkManual);
            groupBox3.Controls.Add(chkWatchReplay);
            groupBox3.Controls.Add(chkSelectReplay);
            groupBox3.Location = new System.Drawing.Point(15, 162);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(396, 64);
            groupBox3.TabIndex = 2;
            groupBox3.TabStop = false;
            groupBox3.Text = "下载游戏补丁";
            // 
            // groupBox2
            // 
            groupBox2.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox2.Controls.Add(cmbMyRace);
            groupBox2.Controls.Add(label1);
            groupBox2.Controls.Add(txtWar3Path);
            groupBox2.Controls.Add(btnBrowse);
            groupBox2.Location = new System.Drawing.Point(15, 12);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(396, 90);
            groupBox2.TabIndex = 0;
            groupBox2.TabStop = false;
            groupBox2.Text = "魔兽三(war3.exe)所在路径";
            // 
            // cmbMyRace
            // 
            cmbMyRace.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMyRace.FormattingEnabled = true;
            cmbMyRace.Location = new System.Drawing.Point(105, 55);
            cmbMyRace.Name = "cmbMyRace";
            cmbMyRace.Size = new System.Drawing.Size(121, 20);
            cmbMyRace.TabIndex = 4;
            toolTip1.SetToolTip(cmbMyRace, "会影响录像收藏里种族列表的排列顺序. 重启后生效.");
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 58);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(95, 12);
            label1.TabIndex = 3;
            label1.Text = "我常用的种族是:";
            // 
            // btnBrowse
            // 
            btnBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            btnBrowse.Location = new System.Drawing.Point(312, 20);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new System.Drawing.Size(78, 23);
            btnBrowse.TabIndex = 1;
            btnBrowse.Text = "(&B)浏览...";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += btnBrowse_Click;
            // 
            // chkOpenGLMode
            // 
            chkOpenGLMode.AutoSize = true;
            chkOpenGLMode.Location = new System.Drawing.Point(97, 20);
            chkOpenGLMode.Name = "chkOpenGLMode";
            chkOpenGLMode.Size = new System.Drawing.Size(84, 16);
            chkOpenGLMode.TabIndex = 1;
            chkOpenGLMode.Text = "OpenGL模式";
            toolTip1.SetToolTip(chkOpenGLMode, "如果你感觉进入魔兽后鼠标呆滞,可以试下这个选项.");
            chkOpenGLMode.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox1.Controls.Add(chkAutoKill);
            groupBox1.Controls.Add(chkOpenGLMode);
            groupBox1.Controls.Add(chkWindowMode);
            groupBox1.Location = new System.Drawing.Point(15, 108);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(396, 48);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "游戏启动选项";
            // 
            // chkAutoKill
            // 
            chkAutoKill.AutoSize = true;
            chkAutoKill.Location = new System.Drawing.Point(187, 20);
            chkAutoKill.Name = "chkAutoKill";
            chkAutoKill.Size = new System.Drawing.Size(144, 16);
            chkAutoKill.TabIndex = 2;
            chkAutoKill.Text = "关闭已启动的魔兽实例";
            toolTip1.SetToolTip(chkAutoKill, "如果在War3Share里观看录像或启动游戏时,魔兽已经在运行了,是否自动关闭它.");
            chkAutoKill.UseVisualStyleBackColor = true;
            // 
            // chkWindowMode
            // 
            chkWindowMode.AutoSize = true;
            chkWindowMode.Location = new System.Drawing.Point(6, 20);
            chkWindowMode.Name = "chkWindowMode";
            chkWindowMode.Size = new System.Drawing.Size(72, 16);
            chkWindowMode.TabIndex = 0;
            chkWindowMode.Text = "窗口模式";
            chkWindowMode.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(248, 485);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 8;
            btnCancel.Text = "取消(&A)";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnOK.Location = new System.Drawing.Point(159, 485);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "确定(&O)";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnApply
            // 
            btnApply.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnApply.Location = new System.Drawing.Point(336, 487);
            btnApply.Name = "btnApply";
            btnApply.Size = new System.Drawing.Size(75, 21);
            btnApply.TabIndex = 7;
            btnApply.Text = "应用(&P)";
            btnApply.UseVisualStyleBackColor = true;
            btnApply.Click += btnApply_Click;
            // 
            // groupBox5
            // 
            groupBox5.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox5.Controls.Add(chkIgnoreShortReplays);
            groupBox5.Controls.Add(chkAutoRename);
            groupBox5.Controls.Add(chkAutoSave);
            groupBox5.Location = new System.Drawing.Point(12, 232);
            groupBox5.Name = "groupBox5";
            groupBox5.Size = new System.Drawing.Size(399, 68);
            groupBox5.TabIndex = 9;
            groupBox5.TabStop = false;
            groupBox5.Text = "Replay目录监视";
            // 
            // chkIgnoreShortReplays
            // 
            chkIgnoreShortReplays.AutoSize = true;
            chkIgnoreShortReplays.Location = new System.Drawing.Point(10, 42);
            chkIgnoreShortReplays.Name = "chkIgnoreShortReplays";
            chkIgnoreShortReplays.Size = new System.Drawing.Size(162, 16);
            chkIgnoreShortReplays.TabIndex = 2;
            chkIgnoreShortReplays.Text = "忽略长度小于3分钟的录像";
            toolTip1.SetToolTip(chkIgnoreShortReplays, "对长度过短的录像既不收藏,也不改名.");
            chkIgnoreShortReplays.UseVisualStyleBackColor = true;
            // 
            // chkAutoRename
            // 
            chkAutoRename.AutoSize = true;
            chkAutoRename.Location = new System.Drawing.Point(124, 20);
            chkAutoRename.Name = "chkAutoRename";
            chkAutoRename.Size = new System.Drawing.Size(144, 16);
            chkAutoRename.TabIndex = 1;
            chkAutoRename.Text = "自动重命名LastReplay";
            toolTip1.SetToolTip(chkAutoRename, "是否自动重新命名魔兽保存的LastReplay.w3g.不自动命名会失去上一次保存的结果.");
            chkAutoRename.UseVisualStyleBackColor = true;
            chkAutoRename.CheckedChanged += ReplayWatchChanged;
            // 
            // chkAutoSave
            // 
            chkAutoSave.AutoSize = true;
            chkAutoSave.Location = new System.Drawing.Point(10, 20);
            chkAutoSave.Name = "chkAutoSave";
            chkAutoSave.Size = new System.Drawing.Size(108, 16);
            chkAutoSave.TabIndex = 0;
            chkAutoSave.Text = "自动收藏新录像";
            toolTip1.SetToolTip(chkAutoSave, "魔兽安装目录\\Replay目录下产生新的录像文件时,是否自动收藏.");
            chkAutoSave.UseVisualStyleBackColor = true;
            chkAutoSave.CheckedChanged += ReplayWatchChanged;
            // 
            // groupBox6
            // 
            groupBox6.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            groupBox6.Controls.Add(chkAutoRun);
            groupBox6.Controls.Add(chkOpenWithWar3Share);
            groupBox6.Controls.Add(chkAssociation);
            groupBox6.Location = new System.Drawing.Point(12, 306);
            groupBox6.Name = "groupBox6";
            groupBox6.Size = new System.Drawing.Size(399, 86);
            groupBox6.TabIndex = 10;
            groupBox6.TabStop = false;
            groupBox6.Text = "系统集成";
            // 
            // chkOpenWithWar3Share
            // 
            chkOpenWithWar3Share.AutoSize = true;
            chkOpenWithWar3Share.Location = new System.Drawing.Point(6, 39);
            chkOpenWithWar3Share.Name = "chkOpenWithWar3Share";
            chkOpenWithWar3Share.Size = new System.Drawing.Size(252, 16);
            chkOpenWithWar3Share.TabIndex = 1;
            chkOpenWithWar3Share.Text = "添加右键菜单(War3Share)用War3Share打开";
            chkOpenWithWar3Share.UseVisualStyleBackColor = true;
            // 
            // chkAssociation
            // 
            chkAssociation.AutoSize = true;
            chkAssociation.Location = new System.Drawing.Point(6, 18);
            chkAssociation.Name = "chkAssociation";
            chkAssociation.Size = new System.Drawing.Size(258, 16);
            chkAssociation.TabIndex = 0;
            chkAssociation.Text = "添加右键菜单(Watch Replay!)直接观看录像";
            chkAssociation.UseVisualStyleBackColor = true;
            // 
            // ConfigForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(423, 519);
            Controls.Add(groupBox6);
            Controls.Add(groupBox5);
            Controls.Add(btnApply);
            Controls.Add(groupBox4);
            Controls.Add(groupBox3);
            Controls.Add(groupBox2);
            Controls.Add(groupBox1);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            MinimizeBox = false;
            Name = "ConfigForm";
            Text = "选项设置";
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numMaxCountInList)).EndInit();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox5.ResumeLayout(false);
            groupBox5.PerformLayout();
            groupBox6.ResumeLayout(false);
            groupBox6.PerformLayout();
            ResumeLayout(false);
        }

        #endregion

        public SettingsForm()
        {
            // Every control field is null until this runs, so OnLoad and the handlers depend on it
            // being called first.
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Icon = Resources.options;

            // Load order matters little, because a change event raised here only sets Enabled on
            // other controls.
            txtWar3Path.Text = ClientSettings.War3Path;
            chkWindowMode.Checked = ClientSettings.WindowMode;
            chkOpenGLMode.Checked = ClientSettings.OpenGLMode;
            // Items are matched by string, not by index, so this add order does not have to follow
            // the Race switch.
            cmbMyRace.Items.Clear();
            cmbMyRace.Items.Add(Human);
            cmbMyRace.Items.Add(NightElf);
            cmbMyRace.Items.Add(Orc);
            cmbMyRace.Items.Add(Undead);
            // A race outside these four cases leaves nothing selected. Apply then sees a null
            // SelectedItem and keeps the stored race.
            switch (ClientSettings.MyRace)
            {
                case Race.Human:
                    cmbMyRace.SelectedItem = Human;
                    break;
                case Race.Orc:
                    cmbMyRace.SelectedItem = Orc;
                    break;
                case Race.NightElf:
                    cmbMyRace.SelectedItem = NightElf;
                    break;
                case Race.Undead:
                    cmbMyRace.SelectedItem = Undead;
                    break;
            }
            // Example: SelectReplay|Manual checks chkSelectReplay and chkManual and leaves
            // chkWatchReplay unchecked; Never stays unchecked, so all three remain enabled.
            DownloadAts da = ClientSettings.DownloadMode;
            // None is tested by equality, not as a flag. Checking the box raises
            // chkNeverDownload_CheckedChanged, which disables the three flag boxes.
            if (da == DownloadAts.None)
            {
                chkNeverDownload.Checked = true;
            }
            else
            {
                // Each flag is masked separately, so a combined value checks several boxes at
                // once.
                if ((da & DownloadAts.SelectReplay) == DownloadAts.SelectReplay)
                {
                    chkSelectReplay.Checked = true;
                }

                if ((da & DownloadAts.WatchReplay) == DownloadAts.WatchReplay)
                {
                    chkWatchReplay.Checked = true;
                }

                if ((da & DownloadAts.Manual) == DownloadAts.Manual)
                {
                    chkManual.Checked = true;
                }
            }
            chkShowResult.Checked = ClientSettings.ShowPlayResult;
            chkAutoSave.Checked = ClientSettings.AutoSaveReplay;
            chkAutoRename.Checked = ClientSettings.AutoRenameLastReplay;
            chkAutoKill.Checked = ClientSettings.KillWar3IfRunning;
            chkShowIcons.Checked = ClientSettings.ShowIcons;
            // If the startup or right-click state cannot be read, the exception is ignored and
            // these boxes keep their designer default, unchecked.
            try
            {
                chkAutoRun.Checked = ClientSettings.RunAtWindowsStart;
                chkAssociation.Checked = ClientSettings.FileAssociation;
                chkOpenWithWar3Share.Checked = ClientSettings.OpenWithWar3Share;
            }
            catch (System.Security.SecurityException)
            {
            }
            chkIgnoreShortReplays.Checked = ClientSettings.IgnoreShortReplays;
            // Short replays only matter while auto-save or auto-rename is on. ReplayWatchChanged
            // keeps this rule after load.
            if (!ClientSettings.AutoSaveReplay && !ClientSettings.AutoRenameLastReplay)
            {
                // This explicit step is needed because assigning false to boxes that are already
                // unchecked raises no CheckedChanged, so ReplayWatchChanged would never run and
                // the box would keep its default Enabled = true.
                chkIgnoreShortReplays.Enabled = false;
            }
            // NumericUpDown throws ArgumentOutOfRangeException for values outside 0..2000. The
            // tooltip says 0 means no limit.
            numMaxCountInList.Value = ClientSettings.MaxCountInList;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The chosen folder replaces the text only on OK; it is not checked here, because the
            // path is validated when Apply assigns it.
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                txtWar3Path.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        /// <summary>
        /// The flag boxes keep their checked state while disabled. Apply ignores them whenever
        /// Never is checked.
        /// </summary>
        private void chkNeverDownload_CheckedChanged(object sender, EventArgs e)
        {
            // Example: checking Never disables all three trigger boxes, and unchecking it
            // re-enables them with whatever checked state they had before.
            chkManual.Enabled = !chkNeverDownload.Checked;
            chkWatchReplay.Enabled = !chkNeverDownload.Checked;
            chkSelectReplay.Enabled = !chkNeverDownload.Checked;
        }

        /// <summary>
        /// The dialog stays open when Apply rejected the path, so the user can correct it.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Apply returns false only for a rejected path; registry failures still return true,
            // so the dialog closes after showing their message.
            if (!Apply())
            {
                return;
            }

            // btnOK has no DialogResult in the designer, so OK is set here only after Apply
            // succeeds, which lets a ShowDialog caller distinguish a saved close from Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Writes every control back to ClientSettings and saves once at the end; false when the
        /// path was rejected.
        /// </summary>
        private bool Apply()
        {
            try
            {
                // The setter may reject the path with PathSettingException. Returning here skips
                // every later setting and Save, so nothing from this click is saved.
                ClientSettings.War3Path = txtWar3Path.Text;
            }
            catch (PathSettingException ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            ClientSettings.WindowMode = chkWindowMode.Checked;
            ClientSettings.OpenGLMode = chkOpenGLMode.Checked;
            // Starts from None and ORs in each checked flag. With none checked, the result is
            // None even if the Never box is unchecked.
            DownloadAts mode = DownloadAts.None;
            // Example: with Never unchecked and Watch and Manual checked, mode becomes
            // WatchReplay|Manual; with Never checked, mode stays None even if all three boxes are
            // checked.
            if (!chkNeverDownload.Checked)
            {
                if (chkWatchReplay.Checked)
                {
                    mode |= DownloadAts.WatchReplay;
                }
                if (chkSelectReplay.Checked)
                {
                    mode |= DownloadAts.SelectReplay;
                }
                if (chkManual.Checked)
                {
                    mode |= DownloadAts.Manual;
                }
            }
            ClientSettings.DownloadMode = mode;
            ClientSettings.ShowPlayResult = chkShowResult.Checked;
            ClientSettings.AutoSaveReplay = chkAutoSave.Checked;
            ClientSettings.AutoRenameLastReplay = chkAutoRename.Checked;
            ClientSettings.KillWar3IfRunning = chkAutoKill.Checked;
            ClientSettings.ShowIcons = chkShowIcons.Checked;
            ClientSettings.IgnoreShortReplays = chkIgnoreShortReplays.Checked;
            // The as cast yields null when no item is selected, for instance after OnLoad met a
            // race outside the four cases, and the stored race is then left unchanged.
            string s = cmbMyRace.SelectedItem as string;
            if (s != null)
            {
                switch (s)
                {
                    case Human:
                        ClientSettings.MyRace = Race.Human;
                        break;
                    case Orc:
                        ClientSettings.MyRace = Race.Orc;
                        break;
                    case NightElf:
                        ClientSettings.MyRace = Race.NightElf;
                        break;
                    case Undead:
                        ClientSettings.MyRace = Race.Undead;
                        break;
                }
            }
            // The control's range keeps this cast within 0..2000, and fractions cannot occur with
            // integer increments.
            ClientSettings.MaxCountInList = (int) numMaxCountInList.Value;
            // These settings touch the registry. A failure is logged and shown, but the remaining
            // settings are still saved below. If the first assignment throws, the later ones are
            // skipped.
            try
            {
                ClientSettings.RunAtWindowsStart = chkAutoRun.Checked;
                ClientSettings.FileAssociation = chkAssociation.Checked;
                ClientSettings.OpenWithWar3Share = chkOpenWithWar3Share.Checked;
            }
            catch (NullReferenceException err)
            {
                // The three catch blocks log the exception and show the same message; any other
                // exception type escapes Apply before Save runs.
                Logger.Instance.Exception(err);
                MessageBox.Show("注册表操作失败，可能是被杀毒软件阻止。\r\n"+err.Message);
            }
            catch (System.Security.SecurityException err)
            {
                Logger.Instance.Exception(err);
                MessageBox.Show("注册表操作失败，可能是被杀毒软件阻止。\r\n" + err.Message);
            }
            catch (UnauthorizedAccessException err)
            {
                Logger.Instance.Exception(err);
                MessageBox.Show("注册表操作失败，可能是被杀毒软件阻止。\r\n" + err.Message);
            }
            // Save is reached after any handled registry failure, so every setting assigned above
            // is persisted together with whatever registry settings succeeded before the failure.
            ClientSettings.Save();
            return true;
        }

        private void btnApply_Click(object sender, EventArgs e)
        {
            // The return value is ignored: on a rejected path the message has already been shown,
            // and the dialog stays open either way, so the user can press Apply repeatedly and
            // each successful click saves again.
            Apply();
        }

        private void ReplayWatchChanged(object sender, EventArgs e)
        {
            // Both chkAutoSave and chkAutoRename raise this handler; for example, unchecking
            // auto-save while auto-rename is still checked leaves chkIgnoreShortReplays enabled.
            // Its checked state is kept while disabled and is still written by Apply.
            if (chkAutoRename.Checked || chkAutoSave.Checked)
            {
                chkIgnoreShortReplays.Enabled = true;
            }
            else
            {
                chkIgnoreShortReplays.Enabled = false;
            }
        }
    }
}
