using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

using Obmevia.War3Share.Client.Properties;
using Obmevia.War3Share.Client.Controls.Common;

namespace Obmevia.War3Share.Client.Dialogs
{
    public class AboutForm : Form
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Code

        private void InitializeComponent()
        {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.txtLibLicense = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.linkedLabel3 = new Obmevia.War3Share.Client.Controls.Common.LinkedLabel();
            this.linkedLabel2 = new Obmevia.War3Share.Client.Controls.Common.LinkedLabel();
            this.linkedLabel1 = new Obmevia.War3Share.Client.Controls.Common.LinkedLabel();
            this.lblTitle = new Obmevia.War3Share.Client.Controls.Common.LinkedLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::Obmevia.War3Share.Client.Properties.Resources.watchreplays;
            this.pictureBox1.Location = new System.Drawing.Point(12, 12);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(266, 96);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // lblCopyright
            // 
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.Location = new System.Drawing.Point(12, 137);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(149, 12);
            this.lblCopyright.TabIndex = 2;
            this.lblCopyright.Text = "版权所有 2007 example author (";
            // 
            // txtLibLicense
            // 
            this.txtLibLicense.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLibLicense.Location = new System.Drawing.Point(12, 189);
            this.txtLibLicense.Multiline = true;
            this.txtLibLicense.Name = "txtLibLicense";
            this.txtLibLicense.ReadOnly = true;
            this.txtLibLicense.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLibLicense.Size = new System.Drawing.Size(266, 98);
            this.txtLibLicense.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(251, 137);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 2;
            this.label1.Text = ")";
            // 
            // linkedLabel3
            // 
            this.linkedLabel3.AutoSize = true;
            this.linkedLabel3.ForeColor = System.Drawing.Color.Blue;
            this.linkedLabel3.Location = new System.Drawing.Point(145, 137);
            this.linkedLabel3.Name = "linkedLabel3";
            this.linkedLabel3.Size = new System.Drawing.Size(113, 12);
            this.linkedLabel3.TabIndex = 7;
            this.linkedLabel3.Text = "author@mail.example";
            this.linkedLabel3.Url = "mailto:author@mail.example";
            // 
            // linkedLabel2
            // 
            this.linkedLabel2.AutoSize = true;
            this.linkedLabel2.ForeColor = System.Drawing.Color.Blue;
            this.linkedLabel2.Location = new System.Drawing.Point(143, 159);
            this.linkedLabel2.Name = "linkedLabel2";
            this.linkedLabel2.Size = new System.Drawing.Size(53, 12);
            this.linkedLabel2.TabIndex = 6;
            this.linkedLabel2.Text = "支持论坛";
            this.linkedLabel2.Url = "http://forum.example/board.html";
            // 
            // linkedLabel1
            // 
            this.linkedLabel1.AutoSize = true;
            this.linkedLabel1.ForeColor = System.Drawing.Color.Blue;
            this.linkedLabel1.Location = new System.Drawing.Point(12, 159);
            this.linkedLabel1.Name = "linkedLabel1";
            this.linkedLabel1.Size = new System.Drawing.Size(107, 12);
            this.linkedLabel1.TabIndex = 5;
            this.linkedLabel1.Text = "War3Share专题";
            this.linkedLabel1.Url = "http://topic.example";
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.ForeColor = System.Drawing.Color.Blue;
            this.lblTitle.Location = new System.Drawing.Point(12, 119);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(59, 12);
            this.lblTitle.TabIndex = 8;
            this.lblTitle.Text = "War3Share";
            this.lblTitle.Url = "http://www.product.example";
            // 
            // AboutForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 299);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.linkedLabel3);
            this.Controls.Add(this.linkedLabel2);
            this.Controls.Add(this.linkedLabel1);
            this.Controls.Add(this.txtLibLicense);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.pictureBox1);
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.ShowInTaskbar = false;
            this.Text = "关于本软件";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private PictureBox pictureBox1;
        private Label lblCopyright;
        private TextBox txtLibLicense;
        private LinkedLabel linkedLabel1;
        private LinkedLabel linkedLabel2;
        private LinkedLabel linkedLabel3;
        private Label label1;
        private LinkedLabel lblTitle;

        public AboutForm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            this.Icon = global::Obmevia.War3Share.Client.Properties.Resources.war3share;

            // The version is read from the executing assembly's name, so the title follows
            // whatever version that assembly is built with.
            Version v = Assembly.GetExecutingAssembly().GetName().Version;

            lblTitle.Text = string.Format("{0} {1}", "War3Share", v);

            txtLibLicense.Text = global::Obmevia.War3Share.Client.Properties.Resources.License;
        }
    }
}
