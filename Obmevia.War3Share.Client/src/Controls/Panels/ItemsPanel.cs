/*
 * Lists the items each selected player holds in the chosen replay, one list group per player, and
 * shows the build times of a selected item. ClearLastStatus empties the view and ShowPlayersInfo
 * refills it from SelectedPlayers and SelectedReplay. Each row keeps its item key in Tag and its
 * player in the group's Tag, which the selection handler reads back to search that player's build
 * orders.
 */
using System;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.Client.Controls.Common;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Icons;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    public partial class ItemsPanel : PlayerInfomationPanel
    {
        public ItemsPanel()
        {
            InitializeComponent();
            this.mnuCopy.Image = Properties.Resources.copy.ToBitmap();
        }

        protected override void ClearLastStatus()
        {
            this.lblMessage.Text = null;
            // Without a context menu an empty panel offers no copy command; ShowPlayersInfo
            // attaches it again.
            this.listView1.ContextMenuStrip = null;
            this.listView1.Groups.Clear();
            this.listView1.Items.Clear();
        }

        protected override void ShowPlayersInfo()
        {
            // Redrawing is suspended while rows are added and resumes at the paired EndUpdate
            // below.
            this.listView1.BeginUpdate();
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            if (ClientSettings.ShowIcons)
            {
                this.listView1.SmallImageList = IconsManager.GetImageList(SelectedReplay);
            }
            else
            {
                this.listView1.SmallImageList = null;
            }
            foreach (Player p in this.SelectedPlayers)
            {
                ListViewGroup g = new ListViewGroup(p.Id.ToString(), p.Name);
                g.Tag = p;
                this.listView1.Groups.Add(g);

                // One row per item name, with the player's count for that key in the second
                // column.
                foreach (string key in p.Items.Names)
                {
                    ListViewItem li = new ListViewItem();
                    li.Text = SelectedReplay.GetItemName(key);
                    li.ImageKey = IconsManager.GetImageKey(key, SelectedReplay);
                    li.Group = g;
                    li.SubItems.Add(p.Items[key].ToString());
                    li.Tag = key;

                    this.listView1.Items.Add(li);
                }
            }

            // The name column fits the longest item name, and the count column only needs its
            // header's width.
            this.listView1.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.EndUpdate();
        }

        protected override bool CareAboutIcons()
        {
            return true;
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Zero or several selected rows clear the message instead of picking one.
            if (this.listView1.SelectedItems.Count == 1)
            {
                ListViewItem li = this.listView1.SelectedItems[0];

                Player p = li.Group.Tag as Player;
                string key = li.Tag as string;

                StringBuilder sb = new StringBuilder();
                // Heading reads "item name (player name):", followed by one indented time line per
                // matching order.
                sb.AppendFormat("{1} ({0}):\r\n", p.Name, li.Text);

                // Each build order whose name equals the key adds a line, so an item built twice
                // lists two times and one never found in the orders leaves only the heading.
                foreach (OrderItem order in p.BuildOrders)
                {
                    if (order.Name == key)
                    {
                        // order.Time is in milliseconds, e.g. 95000 gives a TimeSpan of 1 min 35 s.
                        sb.AppendFormat("    {0}\r\n", ReplayHelper.TimeSpan2String(new TimeSpan(0, 0, 0, 0, order.Time)));
                    }
                }

                this.lblMessage.Text = sb.ToString();
            }
            else
            {
                this.lblMessage.Text = null;
            }
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            // Nothing is copied while no replay is selected.
            if (this.SelectedReplay != null)
            {
                ReplayHelper helper = new ReplayHelper(this.SelectedReplay);
                Clipboard.SetText(helper.GetItemInfoString());
            }
        }
    }
}
