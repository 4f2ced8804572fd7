/*
 * Builds a read-only summary of an UpgradeInfo: its version and release date in the label, then
 * the description, the features and the files in the text box. The buttons carry DialogResult OK
 * and Cancel, and the form sets Enter and Esc to them, so whoever shows the form reads the choice
 * from the dialog result.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.Utility;

namespace Obmevia.War3Share.Client.AutoUpdate
{
    /// <summary>
    /// Shows what a new version brings; OK starts the upgrade.
    /// </summary>
    public class UpgradeConfirmForm : Form
    {
        private IContainer components = null;

        private Label lblVersion;
        private TextBox txtDetails;
        private Button btnOK;
        private Button btnCancel;

        public UpgradeConfirmForm(UpgradeInfo info)
        {
            InitializeComponent();
            // The release time is shown as a date only, e.g. "2010-03-05", with the time of day
            // dropped.
            this.lblVersion.Text = string.Format("发现新版本 {0} (发布于 {1:yyyy-MM-dd}), 现在升级吗?", info.Version, info.ReleaseTime);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine(info.Description);
            sb.AppendLine();
            sb.AppendLine("新功能:");
            foreach (string feature in info.Features)
            {
                sb.AppendLine("  " + feature);
            }
            sb.AppendLine();
            sb.AppendLine("更新的文件:");
            foreach (UpgradeFile file in info.Files)
            {
                // N0 writes the size with group separators and no decimals, e.g. 1234567 becomes
                // "1,234,567" under a culture that groups with commas.
                sb.AppendLine(string.Format("  {0} {1} ({2:N0} 字节)", file.Name, file.Version, file.Size));
            }
            this.txtDetails.Text = sb.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblVersion = new System.Windows.Forms.Label();
            this.txtDetails = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(12, 12);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(0, 12);
            this.lblVersion.TabIndex = 0;
            // 
            // txtDetails
            // 
            this.txtDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDetails.Location = new System.Drawing.Point(14, 34);
            this.txtDetails.Multiline = true;
            this.txtDetails.Name = "txtDetails";
            this.txtDetails.ReadOnly = true;
            this.txtDetails.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtDetails.Size = new System.Drawing.Size(416, 200);
            this.txtDetails.TabIndex = 1;
            this.txtDetails.TabStop = false;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(274, 246);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "立即升级";
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(355, 246);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "以后再说";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // UpgradeConfirmForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(442, 281);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.txtDetails);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.Name = "UpgradeConfirmForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "War3Share 自动更新";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
