using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Dialogs
{
    /// <summary>
    /// 自动改名设置: edits the RenameOptions and shows the name the sample replay would get.
    /// </summary>
    public class RenameSettingsForm : Form
    {
        #region windows form designer

        private IContainer components;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label lblTags;
        private TextBox txtPlayerTemplate;
        private TextBox txtPlayerCat;
        private TextBox txtTeamCat;
        private TextBox txtReplayTemplate;
        private TextBox txtPreview;
        private CheckBox chkWinnerFirst;
        private CheckBox chkSubDirIncluded;
        private Button btnLoad;
        private Button btnSaveAs;
        private Button btnOK;
        private Button btnCancel;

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
            this.label5 = new System.Windows.Forms.Label();
            this.lblTags = new System.Windows.Forms.Label();
            this.txtPlayerTemplate = new System.Windows.Forms.TextBox();
            this.txtPlayerCat = new System.Windows.Forms.TextBox();
            this.txtTeamCat = new System.Windows.Forms.TextBox();
            this.txtReplayTemplate = new System.Windows.Forms.TextBox();
            this.txtPreview = new System.Windows.Forms.TextBox();
            this.chkWinnerFirst = new System.Windows.Forms.CheckBox();
            this.chkSubDirIncluded = new System.Windows.Forms.CheckBox();
            this.btnLoad = new System.Windows.Forms.Button();
            this.btnSaveAs = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "玩家格式:";
            // 
            // txtPlayerTemplate
            // 
            this.txtPlayerTemplate.Location = new System.Drawing.Point(96, 12);
            this.txtPlayerTemplate.Name = "txtPlayerTemplate";
            this.txtPlayerTemplate.Size = new System.Drawing.Size(296, 21);
            this.txtPlayerTemplate.TabIndex = 1;
            this.txtPlayerTemplate.TextChanged += new System.EventHandler(this.Options_Changed);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "玩家分隔符:";
            // 
            // txtPlayerCat
            // 
            this.txtPlayerCat.Location = new System.Drawing.Point(96, 39);
            this.txtPlayerCat.Name = "txtPlayerCat";
            this.txtPlayerCat.Size = new System.Drawing.Size(100, 21);
            this.txtPlayerCat.TabIndex = 3;
            this.txtPlayerCat.TextChanged += new System.EventHandler(this.Options_Changed);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(206, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "队伍分隔符:";
            // 
            // txtTeamCat
            // 
            this.txtTeamCat.Location = new System.Drawing.Point(292, 39);
            this.txtTeamCat.Name = "txtTeamCat";
            this.txtTeamCat.Size = new System.Drawing.Size(100, 21);
            this.txtTeamCat.TabIndex = 5;
            this.txtTeamCat.TextChanged += new System.EventHandler(this.Options_Changed);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 69);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "录像格式:";
            // 
            // txtReplayTemplate
            // 
            this.txtReplayTemplate.Location = new System.Drawing.Point(96, 66);
            this.txtReplayTemplate.Name = "txtReplayTemplate";
            this.txtReplayTemplate.Size = new System.Drawing.Size(296, 21);
            this.txtReplayTemplate.TabIndex = 7;
            this.txtReplayTemplate.TextChanged += new System.EventHandler(this.Options_Changed);
            // 
            // chkWinnerFirst
            // 
            this.chkWinnerFirst.AutoSize = true;
            this.chkWinnerFirst.Location = new System.Drawing.Point(96, 93);
            this.chkWinnerFirst.Name = "chkWinnerFirst";
            this.chkWinnerFirst.Size = new System.Drawing.Size(108, 16);
            this.chkWinnerFirst.TabIndex = 8;
            this.chkWinnerFirst.Text = "胜利方排在前面";
            this.chkWinnerFirst.UseVisualStyleBackColor = true;
            this.chkWinnerFirst.CheckedChanged += new System.EventHandler(this.Options_Changed);
            // 
            // chkSubDirIncluded
            // 
            this.chkSubDirIncluded.AutoSize = true;
            this.chkSubDirIncluded.Location = new System.Drawing.Point(232, 93);
            this.chkSubDirIncluded.Name = "chkSubDirIncluded";
            this.chkSubDirIncluded.Size = new System.Drawing.Size(132, 16);
            this.chkSubDirIncluded.TabIndex = 9;
            this.chkSubDirIncluded.Text = "批量改名包含子目录";
            this.chkSubDirIncluded.UseVisualStyleBackColor = true;
            // 
            // lblTags
            // 
            this.lblTags.Location = new System.Drawing.Point(12, 118);
            this.lblTags.Name = "lblTags";
            this.lblTags.Size = new System.Drawing.Size(380, 52);
            this.lblTags.TabIndex = 10;
            this.lblTags.Text = "玩家: <name> 名字, <race> 种族, <raceshort> 种族缩写, <color> 颜色, <apm> APM, <handicap> 生命值\r\n" +
                "录像: <teams> 队伍, <map> 地图, <version> 版本, <length> 时长, <date> 日期";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 178);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(41, 12);
            this.label5.TabIndex = 11;
            this.label5.Text = "示例:";
            // 
            // txtPreview
            // 
            this.txtPreview.Location = new System.Drawing.Point(96, 175);
            this.txtPreview.Name = "txtPreview";
            this.txtPreview.ReadOnly = true;
            this.txtPreview.Size = new System.Drawing.Size(296, 21);
            this.txtPreview.TabIndex = 12;
            // 
            // btnLoad
            // 
            this.btnLoad.Location = new System.Drawing.Point(12, 212);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new System.Drawing.Size(75, 23);
            this.btnLoad.TabIndex = 13;
            this.btnLoad.Text = "导入(&I)...";
            this.btnLoad.UseVisualStyleBackColor = true;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Location = new System.Drawing.Point(93, 212);
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.Size = new System.Drawing.Size(75, 23);
            this.btnSaveAs.TabIndex = 14;
            this.btnSaveAs.Text = "导出(&E)...";
            this.btnSaveAs.UseVisualStyleBackColor = true;
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(236, 212);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 15;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(317, 212);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 16;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // RenameSettingsForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(404, 247);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtPlayerTemplate);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtPlayerCat);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtTeamCat);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtReplayTemplate);
            this.Controls.Add(this.chkWinnerFirst);
            this.Controls.Add(this.chkSubDirIncluded);
            this.Controls.Add(this.lblTags);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtPreview);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.btnSaveAs);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RenameSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "自动改名设置";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private const string FileFilter = "改名设置(*.txt)|*.txt|所有文件(*.*)|*.*";

        private readonly Replay sample;

        public RenameSettingsForm(Replay sample)
        {
            InitializeComponent();
            this.sample = sample;
            this.ShowOptions(RenameOptions.GetOptions());
        }

        private void ShowOptions(RenameOptions options)
        {
            this.txtPlayerTemplate.Text = options.PlayerTemplate;
            this.txtPlayerCat.Text = options.PlayerCat;
            this.txtTeamCat.Text = options.TeamCat;
            this.txtReplayTemplate.Text = options.ReplayTemplate;
            this.chkWinnerFirst.Checked = options.WinnerFirst;
            this.chkSubDirIncluded.Checked = options.SubDirIncluded;
            this.ShowPreview();
        }

        private RenameOptions ReadOptions()
        {
            RenameOptions options = new RenameOptions();
            options.PlayerTemplate = this.txtPlayerTemplate.Text;
            options.PlayerCat = this.txtPlayerCat.Text;
            options.TeamCat = this.txtTeamCat.Text;
            options.ReplayTemplate = this.txtReplayTemplate.Text;
            options.WinnerFirst = this.chkWinnerFirst.Checked;
            options.SubDirIncluded = this.chkSubDirIncluded.Checked;
            return options;
        }

        private void ShowPreview()
        {
            this.txtPreview.Text = this.ReadOptions().GetReplayString(this.sample) + ".w3g";
        }

        private void Options_Changed(object sender, EventArgs e)
        {
            this.ShowPreview();
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = FileFilter;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        RenameOptions options = RenameOptions.LoadFromFile(dlg.FileName);
                        if (options != null)
                        {
                            this.ShowOptions(options);
                        }
                    }
                    catch (IOException ex)
                    {
                        Logger.Instance.Exception(ex);
                        MessageBox.Show(ex.Message, "War3Share");
                    }
                    catch (FormatException ex)
                    {
                        Logger.Instance.Exception(ex);
                        MessageBox.Show("不是有效的改名设置文件.", "War3Share");
                    }
                }
            }
        }

        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = FileFilter;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        this.ReadOptions().SaveToFile(dlg.FileName);
                    }
                    catch (IOException ex)
                    {
                        Logger.Instance.Exception(ex);
                        MessageBox.Show(ex.Message, "War3Share");
                    }
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.ReadOptions().Save();
            ClientSettings.Save();
        }
    }
}
