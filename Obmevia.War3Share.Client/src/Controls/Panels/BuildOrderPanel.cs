/*
 * Lists the build orders of the selected replay's players in a grouped list view, with one group
 * per player. A row of check boxes filters the list by item type. OnLoad sets the boxes from
 * ClientSettings.BuildOrderItemTypes. Each box change runs FilterChanged, which writes the flags
 * back to the settings and asks the base panel to refresh. The base then calls ClearLastStatus and
 * ShowPlayersInfo. ShowPlayersInfo records the filter it drew with, so NeedRefresh can spot when
 * the stored filter has changed since then.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Properties;
using Obmevia.War3Share.Client.Icons;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    public class BuildOrderPanel : PlayerInfomationPanel
    {
        /// <summary>
        /// Owns the context menu, so Dispose releases it along with the panel.
        /// </summary>
        private IContainer components;
        private ListView listView1;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private CheckBox chkItem;
        private CheckBox chkResearch;
        private CheckBox chkUnit;
        private CheckBox chkBuilding;
        private CheckBox chkSkill;
        private CheckBox chkHero;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mnuCopy;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.listView1 = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.mnuCopy = new ToolStripMenuItem();
            this.chkItem = new CheckBox();
            this.chkResearch = new CheckBox();
            this.chkUnit = new CheckBox();
            this.chkBuilding = new CheckBox();
            this.chkSkill = new CheckBox();
            this.chkHero = new CheckBox();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listView1.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4});
            this.listView1.Location = new Point(3, 30);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(414, 131);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "名称";
            this.columnHeader1.Width = 142;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "时间";
            this.columnHeader2.Width = 83;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "类型";
            this.columnHeader3.Width = 75;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "说明";
            this.columnHeader4.Width = 107;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
                this.mnuCopy});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(137, 26);
            // 
            // mnuCopy
            // 
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new Size(136, 22);
            this.mnuCopy.Text = "复制信息(&C)";
            this.mnuCopy.Click += new EventHandler(this.mnuCopy_Click);
            // 
            // chkItem
            // 
            this.chkItem.AutoSize = true;
            this.chkItem.Location = new Point(117, 8);
            this.chkItem.Name = "chkItem";
            this.chkItem.Size = new Size(48, 16);
            this.chkItem.TabIndex = 5;
            this.chkItem.Text = "物品";
            this.chkItem.UseVisualStyleBackColor = true;
            this.chkItem.CheckedChanged += new EventHandler(this.FilterChanged);
            // 
            // chkResearch
            // 
            this.chkResearch.AutoSize = true;
            this.chkResearch.Location = new Point(285, 8);
            this.chkResearch.Name = "chkResearch";
            this.chkResearch.Size = new Size(48, 16);
            this.chkResearch.TabIndex = 6;
            this.chkResearch.Text = "研究";
            this.chkResearch.UseVisualStyleBackColor = true;
            this.chkResearch.CheckedChanged += new EventHandler(this.FilterChanged);
            // 
            // chkUnit
            // 
            this.chkUnit.AutoSize = true;
            this.chkUnit.Location = new Point(229, 8);
            this.chkUnit.Name = "chkUnit";
            this.chkUnit.Size = new Size(48, 16);
            this.chkUnit.TabIndex = 7;
            this.chkUnit.Text = "单位";
            this.chkUnit.UseVisualStyleBackColor = true;
            this.chkUnit.CheckedChanged += new EventHandler(this.FilterChanged);
            // 
            // chkBuilding
            // 
            this.chkBuilding.AutoSize = true;
            this.chkBuilding.Location = new Point(173, 8);
            this.chkBuilding.Name = "chkBuilding";
            this.chkBuilding.Size = new Size(48, 16);
            this.chkBuilding.TabIndex = 2;
            this.chkBuilding.Text = "建筑";
            this.chkBuilding.UseVisualStyleBackColor = true;
            this.chkBuilding.CheckedChanged += new EventHandler(this.FilterChanged);
            // 
            // chkSkill
            // 
            this.chkSkill.AutoSize = true;
            this.chkSkill.Location = new Point(61, 8);
            this.chkSkill.Name = "chkSkill";
            this.chkSkill.Size = new Size(48, 16);
            this.chkSkill.TabIndex = 3;
            this.chkSkill.Text = "技能";
            this.chkSkill.UseVisualStyleBackColor = true;
            this.chkSkill.CheckedChanged += new EventHandler(this.FilterChanged);
            // 
            // chkHero
            // 
            this.chkHero.AutoSize = true;
            this.chkHero.Location = new Point(5, 8);
            this.chkHero.Name = "chkHero";
            this.chkHero.Size = new Size(48, 16);
            this.chkHero.TabIndex = 4;
            this.chkHero.Text = "英雄";
            this.chkHero.UseVisualStyleBackColor = true;
            this.chkHero.CheckedChanged += new EventHandler(this.FilterChanged);
            // 
            // BuildOrderPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.chkItem);
            this.Controls.Add(this.chkResearch);
            this.Controls.Add(this.chkUnit);
            this.Controls.Add(this.chkBuilding);
            this.Controls.Add(this.chkSkill);
            this.Controls.Add(this.chkHero);
            this.Controls.Add(this.listView1);
            this.Name = "BuildOrderPanel";
            this.Size = new Size(420, 164);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public BuildOrderPanel()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Holds the filter flags in force when ShowPlayersInfo last ran. It stays None until the
        /// first draw.
        /// </summary>
        private ItemType displayingFilter;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The flags are copied into a local first because setting each Checked below raises
            // CheckedChanged. That runs FilterChanged, which overwrites
            // ClientSettings.BuildOrderItemTypes with only the boxes ticked so far. Reading the
            // setting after the first box would lose the later flags.
            ItemType types = ClientSettings.BuildOrderItemTypes;
            // No check for Upgrade is made, because chkBuilding stands for both Building and
            // Upgrade. FilterChanged sets both flags together.
            if ((types & ItemType.Building) == ItemType.Building)
            {
                this.chkBuilding.Checked = true;
            }
            if ((types & ItemType.Hero) == ItemType.Hero)
            {
                this.chkHero.Checked = true;
            }
            if ((types & ItemType.Skill) == ItemType.Skill)
            {
                this.chkSkill.Checked = true;
            }
            if ((types & ItemType.Item) == ItemType.Item)
            {
                this.chkItem.Checked = true;
            }
            if ((types & ItemType.Research) == ItemType.Research)
            {
                this.chkResearch.Checked = true;
            }
            if ((types & ItemType.Unit) == ItemType.Unit)
            {
                this.chkUnit.Checked = true;
            }

            this.mnuCopy.Image = Resources.copy.ToBitmap();
        }

        protected override bool NeedRefresh()
        {
            // Redraws when the base reports a change or when the stored filter differs from the
            // one last drawn. For example, another panel instance may have changed the shared
            // setting.
            return base.NeedRefresh() || (ClientSettings.BuildOrderItemTypes != this.displayingFilter);
        }

        protected override void ClearLastStatus()
        {
            // Detaching the menu means Copy is offered only while ShowPlayersInfo has populated
            // the list.
            this.listView1.ContextMenuStrip = null;
            this.listView1.Groups.Clear();
            this.listView1.Items.Clear();
        }

        protected override void ShowPlayersInfo()
        {
            this.listView1.BeginUpdate();
            this.listView1.ContextMenuStrip = this.contextMenuStrip1;
            if (ClientSettings.ShowIcons)
            {
                // Icons come from an image list tied to the selected replay. GetImageKey below
                // must resolve against the same list for the row images to show.
                this.listView1.SmallImageList = IconsManager.GetImageList(this.SelectedReplay);
            }
            else
            {
                this.listView1.SmallImageList = null;
            }
            // Each row is assigned to its player's group, so the list reads as per-player sections
            // in SelectedPlayers order.
            foreach (Player p in this.SelectedPlayers)
            {
                ListViewGroup g = new ListViewGroup(p.Name);
                this.listView1.Groups.Add(g);
                foreach (OrderItem buildOrder in p.BuildOrders)
                {
                    // The row is built with name and time before the filter is checked. A type
                    // whose box is unticked simply leaves the row unadded. A type not named in the
                    // switch is never added.
                    ListViewItem item = new ListViewItem(this.SelectedReplay.GetItemName(buildOrder.Name));
                    item.Group = g;
                    // Every row ends with four cells: the translated name, the time, the type
                    // label and the action. These match the four columns.
                    item.SubItems.Add(ReplayHelper.TimeSpan2String(buildOrder.GetTime()));
                    if (ClientSettings.ShowIcons)
                    {
                        item.ImageKey = IconsManager.GetImageKey(buildOrder.Name, this.SelectedReplay);
                    }
                    switch (buildOrder.Type)
                    {
                        case ItemType.Building:
                            if (this.chkBuilding.Checked)
                            {
                                item.SubItems.Add("建筑");
                                item.SubItems.Add(buildOrder.IsCancel ? "取消建造" : "开始建造");
                                this.listView1.Items.Add(item);
                            }
                            break;
                        case ItemType.Hero:
                            if (this.chkHero.Checked)
                            {
                                item.SubItems.Add("英雄");
                                string op;
                                if (buildOrder.IsCancel)
                                {
                                    // Cancel and revive are independent flags, giving four labels.
                                    // For example, IsCancel false with IsRevive true gives the
                                    // start-revive text.
                                    if (buildOrder.IsRevive)
                                    {
                                        op = "取消复活";
                                    }
                                    else
                                    {
                                        op = "取消训练";
                                    }
                                }
                                else
                                {
                                    if (buildOrder.IsRevive)
                                    {
                                        op = "开始复活";
                                    }
                                    else
                                    {
                                        op = "开始训练";
                                    }
                                }
                                item.SubItems.Add(op);
                                this.listView1.Items.Add(item);
                            }
                            break;
                        case ItemType.Skill:
                            if (this.chkSkill.Checked)
                            {
                                item.SubItems.Add("技能");
                                item.SubItems.Add("修炼技能");
                                this.listView1.Items.Add(item);
                            }
                            break;
                        case ItemType.Item:
                            if (this.chkItem.Checked)
                            {
                                item.SubItems.Add("物品");
                                item.SubItems.Add("购买物品");
                                this.listView1.Items.Add(item);
                            }
                            break;
                        case ItemType.Research:
                            if (this.chkResearch.Checked)
                            {
                                item.SubItems.Add("研究");
                                item.SubItems.Add("开始研究");
                                this.listView1.Items.Add(item);
                            }
                            break;
                        case ItemType.Unit:
                            if (this.chkUnit.Checked)
                            {
                                item.SubItems.Add("单位");
                                item.SubItems.Add(buildOrder.IsCancel ? "取消训练" : "开始训练");
                                this.listView1.Items.Add(item);
                            }
                            break;
                        case ItemType.Upgrade:
                            // Upgrades are shown under the building box, matching FilterChanged,
                            // which adds the Upgrade flag whenever chkBuilding is ticked.
                            if (this.chkBuilding.Checked)
                            {
                                item.SubItems.Add("升级");
                                item.SubItems.Add(buildOrder.IsCancel ? "取消升级" : "开始升级");
                                this.listView1.Items.Add(item);
                            }
                            break;
                    }
                }
            }
            // Sizing runs after every row is added, so the widths fit the longest entry. The type
            // column is sized to its header, whose text is at least as wide as its two-character
            // labels.
            this.listView1.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(1, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(2, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(3, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.EndUpdate();
            // Recorded last, so NeedRefresh compares against the filter actually drawn.
            this.displayingFilter = ClientSettings.BuildOrderItemTypes;
        }

        protected void FilterChanged(object sender, EventArgs e)
        {
            // Builds the flags from scratch, so an unticked box clears its flag. For example,
            // ticking only Hero and Building stores Hero | Building | Upgrade.
            ItemType types = ItemType.None;
            if (this.chkHero.Checked)
            {
                types |= ItemType.Hero;
            }
            if (this.chkBuilding.Checked)
            {
                types |= ItemType.Building | ItemType.Upgrade;
            }
            if (this.chkSkill.Checked)
            {
                types |= ItemType.Skill;
            }
            if (this.chkItem.Checked)
            {
                types |= ItemType.Item;
            }
            if (this.chkResearch.Checked)
            {
                types |= ItemType.Research;
            }
            if (this.chkUnit.Checked)
            {
                types |= ItemType.Unit;
            }
            ClientSettings.BuildOrderItemTypes = types;
            // Lets the base panel decide whether and how to redraw. It is expected to pick up the
            // new setting through NeedRefresh.
            this.RefreshInfomation();
        }

        protected override bool CareAboutIcons()
        {
            // Always true, since ShowPlayersInfo uses the replay's image list and icon keys
            // whenever ShowIcons is on.
            return true;
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            if (this.SelectedReplay != null)
            {
                // The copied text comes from the replay helper under the stored filter, not from
                // the rows currently shown in the list view.
                ReplayHelper helper = new ReplayHelper(this.SelectedReplay);
                Clipboard.SetText(helper.GetBuildOrderString(ClientSettings.BuildOrderItemTypes));
            }
        }
    }
}
