/*
 * Shows a replay's players as a tree. Each player node carries its Player and a race icon, each
 * hero node under it carries its Hero and level, and each ability node shows its level. Selecting
 * a node fills the side label with either the player's unit timeline or the hero's skill timeline,
 * both read from the player's build orders. ClearLastStatus empties the tree and label before
 * ShowPlayersInfo rebuilds them. The copy menu is attached only while players are shown and copies
 * a hero summary of the whole replay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

using ICSharpCode.SharpZipLib.Zip;

using Obmevia.War3Share.Client.Icons;
using Obmevia.War3Share.Client.Properties;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    public class HeroesPanel : Obmevia.War3Share.Client.Controls.Panels.PlayerInfomationPanel
    {
        #region designer code

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.lblMessage = new System.Windows.Forms.Label();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(433, 256);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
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
            this.lblMessage.AutoSize = true;
            this.lblMessage.Location = new System.Drawing.Point(464, 13);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(0, 12);
            this.lblMessage.TabIndex = 1;
            // 
            // HeroesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.treeView1);
            this.Name = "HeroesPanel";
            this.Size = new System.Drawing.Size(700, 256);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        private TreeView treeView1;
        private Label lblMessage;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem mnuCopy;

        public HeroesPanel()
        {
            this.InitializeComponent();
            this.mnuCopy.Image = Resources.copy.ToBitmap();
        }

        protected override void ClearLastStatus()
        {
            lblMessage.Text = null;
            // With the menu removed, right-clicking an emptied tree offers nothing until
            // ShowPlayersInfo attaches it again.
            treeView1.ContextMenuStrip = null;
            // Detached while the nodes go, so a selection the tree moves to another node shows
            // nothing of the replay being left.
            treeView1.AfterSelect -= treeView1_AfterSelect;
            this.treeView1.Nodes.Clear();
            treeView1.AfterSelect += treeView1_AfterSelect;
        }

        protected override void ShowPlayersInfo()
        {
            // Repainting stays off while every node is added and expanded; EndUpdate at the end
            // lets the tree draw once.
            this.treeView1.BeginUpdate();
            treeView1.ContextMenuStrip = contextMenuStrip1;

            // When icons are off, the image list is cleared, so the ImageKey values set below show
            // no image.
            if (ClientSettings.ShowIcons)
            {
                treeView1.ImageList = IconsManager.GetImageList(SelectedReplay);
            }
            else
            {
                treeView1.ImageList = null;
            }

            foreach (Player player in SelectedPlayers)
            {
                TreeNode playerNode = new TreeNode(player.Name);
                playerNode.Tag = player;

                // Each of the four races gets a fixed icon id; any other race value falls through
                // to the last id.
                switch (player.Race)
                {
                    case Race.Human:
                        playerNode.ImageKey = IconsManager.GetImageKey("Hamg", SelectedReplay);
                        playerNode.SelectedImageKey = IconsManager.GetImageKey("Hamg", SelectedReplay);
                        break;
                    case Race.Orc:
                        playerNode.ImageKey = IconsManager.GetImageKey("Obla", SelectedReplay);
                        playerNode.SelectedImageKey = IconsManager.GetImageKey("Obla", SelectedReplay);
                        break;
                    case Race.NightElf:
                        playerNode.ImageKey = IconsManager.GetImageKey("Edem", SelectedReplay);
                        playerNode.SelectedImageKey = IconsManager.GetImageKey("Edem", SelectedReplay);
                        break;
                    case Race.Undead:
                        playerNode.ImageKey = IconsManager.GetImageKey("Udea", SelectedReplay);
                        playerNode.SelectedImageKey = IconsManager.GetImageKey("Udea", SelectedReplay);
                        break;
                    default:
                        playerNode.ImageKey = IconsManager.GetImageKey("Ntin", SelectedReplay);
                        playerNode.SelectedImageKey = IconsManager.GetImageKey("Ntin", SelectedReplay);
                        break;
                }

                // Each hero's level is read back through the Heroes indexer by its Name, so a
                // level-3 hero shows as its display name followed by ":3".
                foreach (Hero h in player.Heroes.Items)
                {
                    // Name serves as the lookup key for the hero's display text and for its icon.
                    string id = h.Name;
                    string heroName = SelectedReplay.GetItemName(id);

                    TreeNode heroNode = new TreeNode(string.Format("{0}:{1}", heroName, player.Heroes[id].Level));
                    heroNode.Tag = h;
                    heroNode.ImageKey = IconsManager.GetImageKey(id, SelectedReplay);
                    heroNode.SelectedImageKey = IconsManager.GetImageKey(id, SelectedReplay);
                    playerNode.Nodes.Add(heroNode);

                    // Ability nodes get no Tag, and the selection handler depends on that to tell
                    // them apart.
                    foreach (string aid in h.GetAbilityNames())
                    {
                        string abilityName = SelectedReplay.GetItemName(aid);
                        TreeNode abilityNode = new TreeNode(string.Format("{0}:{1}", abilityName, h.GetAbilityLevel(aid)));
                        abilityNode.ImageKey = IconsManager.GetImageKey(aid, SelectedReplay);
                        abilityNode.SelectedImageKey = IconsManager.GetImageKey(aid, SelectedReplay);
                        heroNode.Nodes.Add(abilityNode);
                    }
                }

                this.treeView1.Nodes.Add(playerNode);
                // Color.FromName takes the enum value's name, so the node colour depends on that
                // name matching a known colour name.
                playerNode.ForeColor = Color.FromName(player.Color.ToString());
            }

            this.treeView1.ExpandAll();
            this.treeView1.EndUpdate();
        }

        protected override bool CareAboutIcons()
        {
            return true;
        }

        /// <summary>
        /// Nodes are told apart by Tag: a Player tag marks a player node and a Hero tag marks a
        /// hero node. An untagged node is an ability, so its parent is the hero and its grandparent
        /// the player, following the three-level shape ShowPlayersInfo builds.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Tag is Player)
            {
                ShowPlayer(e.Node.Tag as Player);
            }
            else if (e.Node.Tag is Hero)
            {
                ShowHero(e.Node.Parent.Tag as Player, e.Node.Tag as Hero);
            }
            else
            {
                ShowHero(e.Node.Parent.Parent.Tag as Player, e.Node.Parent.Tag as Hero);
            }
        }

        /// <summary>
        /// The first line is the hero's display name with the player name in parentheses. It is
        /// followed by each skill entry, in build-order sequence, whose ability this hero has.
        /// </summary>
        private void ShowHero(Player player, Hero hero)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{1}({0})\r\n", player.Name, SelectedReplay.GetItemName(hero.Name));

            foreach (OrderItem item in player.BuildOrders)
            {
                if (item.Type == ItemType.Skill)
                {
                    if (hero.HaveAbility(item.Name))
                    {
                        // Time is read as milliseconds, so a Time of 95000 becomes 1 minute 35
                        // seconds before formatting.
                        sb.AppendFormat("  {0} {1}\r\n", ReplayHelper.TimeSpan2String(new TimeSpan(0, 0, 0, 0, item.Time)), SelectedReplay.GetItemName(item.Name));
                    }
                }
            }

            lblMessage.Text = sb.ToString();
        }

        private void ShowPlayer(Player player)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("{0}\r\n", player.Name);

            foreach (OrderItem item in player.BuildOrders)
            {
                if (item.Type == ItemType.Unit)
                {
                    string opt = item.IsCancel ? "取消" : "";
                    string op = item.IsRevive ? "复活" : "训练";

                    string unit = SelectedReplay.GetItemName(item.Name);

                    string time = ReplayHelper.TimeSpan2String(new TimeSpan(0, 0, 0, 0, item.Time));

                    // Each line is the time, an optional cancel word, the revive or train word,
                    // then the unit name; a cancelled revive puts 取消复活 before the unit name.
                    sb.AppendFormat("  {0}  {1}{2}{3}\r\n", time, opt, op, unit);
                }
            }

            lblMessage.Text = sb.ToString();
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            // Nothing is copied while no replay is selected. Otherwise the copied text covers the
            // whole replay, not just the selected node.
            if (SelectedReplay != null)
            {
                ReplayHelper helper = new ReplayHelper(SelectedReplay);
                Clipboard.SetText(helper.GetHeroInfoString());
            }
        }
    }
}
