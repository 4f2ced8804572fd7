/*
 * Fills a two-column list view with each selected player's researches, one group per player, with
 * a display name, an optional icon and a level for each research key. Selecting a single row
 * writes the player's name to a label, along with the times at which that research appears in the
 * player's build orders. The copy menu puts the replay's research summary on the clipboard.
 * ClearLastStatus removes the context menu that ShowPlayersInfo attaches, so copying is offered
 * only after the list has been filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Icons;
using Obmevia.War3Share.W3gParser;
using Obmevia.War3Share.Client.Properties;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    public class ResearchesPanel : PlayerInfomationPanel
    {
        private System.ComponentModel.IContainer components;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label lblMessage;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mnuCopy;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.lblMessage = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(433, 144);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "研究项目";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "等级";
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
            // lblMessage
            // 
            this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(464, 13);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(0, 12);
            this.lblMessage.TabIndex = 1;
            // 
            // ResearchesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.listView1);
            this.Name = "ResearchesPanel";
            this.Size = new System.Drawing.Size(700, 150);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public ResearchesPanel()
        {
            InitializeComponent();
            // The menu icon is set here because mnuCopy exists only once InitializeComponent has
            // run.
            mnuCopy.Image = Resources.copy.ToBitmap();
        }

        /// <summary>
        /// Resets the panel to empty by clearing the label text, context menu, groups and items, so
        /// the next fill starts from nothing.
        /// </summary>
        protected override void ClearLastStatus()
        {
            lblMessage.Text = null;
            listView1.ContextMenuStrip = null;
            listView1.Groups.Clear();
            listView1.Items.Clear();
        }

        protected override void ShowPlayersInfo()
        {
            // BeginUpdate holds repainting until EndUpdate, which runs after all groups and items
            // are added and the columns are sized.
            listView1.BeginUpdate();
            listView1.ContextMenuStrip = contextMenuStrip1;
            if (ClientSettings.ShowIcons)
            {
                listView1.SmallImageList = IconsManager.GetImageList(this.SelectedReplay);
            }
            else
            {
                listView1.SmallImageList = null;
            }
            foreach (Player player in SelectedPlayers)
            {
                // Each group is keyed by the player id and titled with the player's name. Its Tag
                // holds the Player, so the selection handler can read the player back from an
                // item's group.
                ListViewGroup group = new ListViewGroup(player.Id.ToString(), player.Name);
                group.Tag = player;
                listView1.Groups.Add(group);
                foreach (string key in player.Researches.Names)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = this.SelectedReplay.GetItemName(key);
                    item.ImageKey = IconsManager.GetImageKey(key, this.SelectedReplay);
                    item.SubItems.Add(player.Researches[key].ToString());
                    item.Group = group;
                    // Tag keeps the raw research key, which the selection handler compares with
                    // build-order names; Text holds only the display name.
                    item.Tag = key;
                    listView1.Items.Add(item);
                }
            }
            // The first column widens to fit its longest name, while the level column widens only
            // to fit its header.
            listView1.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            listView1.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
            listView1.EndUpdate();
        }

        protected override bool CareAboutIcons()
        {
            return true;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting no rows or several rows clears the label.
            if (listView1.SelectedItems.Count == 1)
            {
                ListViewItem item = listView1.SelectedItems[0];
                Player player = item.Group.Tag as Player;
                string name = item.Tag as string;
                StringBuilder info = new StringBuilder();
                info.AppendFormat("{1} ({0}):\r\n", player.Name, item.Text);
                foreach (OrderItem research in player.BuildOrders)
                {
                    if (research.Name == name)
                    {
                        // research.Time is read as milliseconds, so a value of 95000 becomes 1 min
                        // 35 s before formatting. Each matching build order adds one indented
                        // line, so a research done twice lists two times.
                        info.AppendFormat("    {0}\r\n", ReplayHelper.TimeSpan2String(new TimeSpan(0, 0, 0, 0, research.Time)));
                    }
                }
                lblMessage.Text = info.ToString();
            }
            else
            {
                lblMessage.Text = null;
            }
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            // Nothing is copied when no replay is selected. The text comes from ReplayHelper and
            // covers the whole replay, not just the selected rows.
            if (this.SelectedReplay != null)
            {
                ReplayHelper helper = new ReplayHelper(this.SelectedReplay);
                Clipboard.SetText(helper.GetResearchInfoString());
            }
        }
    }
}
