/*
 * Displays the version-history text from resources in a read-only, scrollable box that grows with
 * the window. OnLoad supplies the icon and the text after the designer has built the layout.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obmevia.War3Share.Client.Properties;

namespace Obmevia.War3Share.Client.Dialogs
{
    public class ChangesForm : Form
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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtChanges = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // txtChanges
            // 
            this.txtChanges.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtChanges.Location = new System.Drawing.Point(12, 13);
            this.txtChanges.Multiline = true;
            this.txtChanges.Name = "txtChanges";
            this.txtChanges.ReadOnly = true;
            this.txtChanges.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtChanges.Size = new System.Drawing.Size(482, 302);
            this.txtChanges.TabIndex = 0;
            // 
            // ChangesForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 329);
            this.Controls.Add(this.txtChanges);
            this.MinimizeBox = false;
            this.Name = "ChangesForm";
            this.Text = "版本历史";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private TextBox txtChanges;

        #region Condtructors

        public ChangesForm()
        {
            this.InitializeComponent();
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Icon = Properties.Resources.history;

            txtChanges.Text = Properties.Resources.changes;
            // Setting the selection explicitly keeps the text box from selecting all of its text
            // when it first gets focus, so the history does not appear highlighted.
            txtChanges.SelectionLength = 0;
        }
    }
}
