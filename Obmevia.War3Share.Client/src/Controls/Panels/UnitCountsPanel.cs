/*
 * Lists one ListView group for each player in SelectedPlayers. Each group holds an item per unit
 * name in the Units a subclass returns from GetUnits, with that unit's count in the second column.
 * A subclass passes the first column's header to the constructor. The base panels' refresh runs
 * ClearLastStatus and then ShowPlayersInfo; because CareAboutIcons returns true, a change of
 * ClientSettings.ShowIcons also rebuilds the list. Selecting exactly one item writes that player's
 * order times for the unit into lblMessage, using the Group and item Tags set while filling.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Icons;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// Lists per selected player each unit kind of GetUnits with its count, and the order times of
    /// the selected one.
    /// </summary>
    public abstract class UnitCountsPanel : PlayerInfomationPanel
    {
        private System.ComponentModel.IContainer components = null;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private Label lblMessage;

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
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.lblMessage = new System.Windows.Forms.Label();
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
            // columnHeader2
            // 
            this.columnHeader2.Text = "数量";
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
            // UnitCountsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.listView1);
            this.Name = "UnitCountsPanel";
            this.Size = new System.Drawing.Size(700, 150);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        /// <summary>
        /// The title must be set after InitializeComponent, which creates the column it goes on.
        /// </summary>
        protected UnitCountsPanel(string title)
        {
            InitializeComponent();
            this.columnHeader1.Text = title;
        }

        /// <summary>
        /// Supplies the unit names and counts for one player; it is called once per selected player
        /// on every rebuild.
        /// </summary>
        protected abstract Units GetUnits(Player player);

        /// <summary>
        /// Groups are cleared as well as items, so a rebuild leaves no empty groups for players who
        /// are no longer selected.
        /// </summary>
        protected override void ClearLastStatus()
        {
            this.lblMessage.Text = null;
            this.listView1.Groups.Clear();
            this.listView1.Items.Clear();
        }

        protected override void ShowPlayersInfo()
        {
            this.listView1.BeginUpdate();
            // With icons turned off, the image list is removed, so the ImageKey set on each item
            // below draws nothing.
            this.listView1.SmallImageList = ClientSettings.ShowIcons ? IconsManager.GetImageList(this.SelectedReplay) : null;
            foreach (Player player in this.SelectedPlayers)
            {
                // The selection handler reads the player back from Group.Tag and the key from
                // item.Tag.
                ListViewGroup group = new ListViewGroup(player.Id.ToString(), player.Name);
                group.Tag = player;
                this.listView1.Groups.Add(group);
                Units units = this.GetUnits(player);
                // units[key] is the count shown in the second column, for example 12 for a unit
                // trained twelve times.
                foreach (string key in units.Names)
                {
                    ListViewItem item = new ListViewItem(this.SelectedReplay.GetItemName(key));
                    item.ImageKey = IconsManager.GetImageKey(key, this.SelectedReplay);
                    item.SubItems.Add(units[key].ToString());
                    item.Group = group;
                    item.Tag = key;
                    this.listView1.Items.Add(item);
                }
            }
            // The name column is sized to its longest entry and the count column only to its
            // header.
            this.listView1.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.EndUpdate();
        }

        /// <summary>
        /// Makes the base subscribe to ShowIconsChanged and compare shownIcons in NeedRefresh, so
        /// toggling icons redraws this list.
        /// </summary>
        protected override bool CareAboutIcons()
        {
            return true;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When no item or several items are selected, the message is cleared instead.
            if (this.listView1.SelectedItems.Count == 1)
            {
                ListViewItem item = this.listView1.SelectedItems[0];
                Player player = (Player)item.Group.Tag;
                string key = (string)item.Tag;
                StringBuilder sb = new StringBuilder();
                // Argument 1 comes first, so the header reads as the unit name followed by the
                // player name in brackets.
                sb.AppendFormat("{1} ({0}):\r\n", player.Name, item.Text);
                foreach (OrderItem order in player.BuildOrders)
                {
                    // Each build order whose Name equals the item's key adds one indented line
                    // with its time; the null argument formats as nothing, so only cancelled
                    // orders get the 取消 mark.
                    if (order.Name == key)
                    {
                        sb.AppendFormat("    {0}{1}\r\n", ReplayHelper.TimeSpan2String(order.GetTime()), order.IsCancel ? " 取消" : null);
                    }
                }
                this.lblMessage.Text = sb.ToString();
            }
            else
            {
                this.lblMessage.Text = null;
            }
        }
    }
}
