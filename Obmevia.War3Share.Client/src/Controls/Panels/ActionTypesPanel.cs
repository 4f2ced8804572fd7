/*
 * Shows one row per ActionType and one numeric column per selected player. It overrides two
 * methods of PlayerInfomationPanel: ClearLastStatus cuts the list back to only the type column,
 * and ShowPlayersInfo adds the player columns and the rows. The player columns are created on
 * every fill, so a fill without a clear first would keep the old columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// How many actions of each type the selected players made, one column per player.
    /// </summary>
    public class ActionTypesPanel : PlayerInfomationPanel
    {
        /// <summary>
        /// Indexed by ActionType.
        /// </summary>
        private static readonly string[] typeNames =
        {
            "英雄技能", "普通技能", "物品技能", "选择单位", "设置编队", "选择编队", "建造训练",
            "移动", "右键", "键盘", "其他1", "其他2", "其他(旧版)"
        };

        private System.ComponentModel.IContainer components = null;
        private ListView listView1;
        private ColumnHeader colType;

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
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(567, 355);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // colType
            // 
            this.colType.Text = "操作类型";
            this.colType.Width = 100;
            // 
            // ActionTypesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "ActionTypesPanel";
            this.Size = new System.Drawing.Size(567, 355);
            this.ResumeLayout(false);
        }

        #endregion

        public ActionTypesPanel()
        {
            InitializeComponent();
        }

        protected override void ClearLastStatus()
        {
            this.listView1.Items.Clear();
            // Removes the player columns of the previous selection; colType is added back so it
            // stays the first column.
            this.listView1.Columns.Clear();
            this.listView1.Columns.Add(this.colType);
        }

        protected override void ShowPlayersInfo()
        {
            this.listView1.BeginUpdate();
            // The counts of all players are gathered first, so the row loop below only has to look
            // values up.
            Dictionary<ActionType, int>[] counts = new Dictionary<ActionType, int>[this.SelectedPlayers.Count];
            for (int i = 0; i < counts.Length; i++)
            {
                counts[i] = this.SelectedPlayers[i].ActionDetails.GetTypedActionCounts();
                this.listView1.Columns.Add(this.SelectedPlayers[i].Name, 80, HorizontalAlignment.Right);
            }
            // Enum.GetValues yields the values in ascending order, and typeNames is indexed by
            // (int)type, so typeNames needs one name for every ActionType value.
            foreach (ActionType type in Enum.GetValues(typeof(ActionType)))
            {
                ListViewItem item = new ListViewItem(typeNames[(int)type]);
                foreach (Dictionary<ActionType, int> playerCounts in counts)
                {
                    // The dictionary indexer throws when a key is absent, so GetTypedActionCounts
                    // has to contain every ActionType, including those with a count of zero.
                    item.SubItems.Add(playerCounts[type].ToString());
                }
                this.listView1.Items.Add(item);
            }
            this.listView1.EndUpdate();
        }
    }
}
