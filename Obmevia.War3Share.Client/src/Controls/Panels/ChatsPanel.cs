/*
 * Lists the chat messages of the selected replay with time, sender, channel and text, coloring the
 * sender by player color. Observer messages, whether sent by an observer or on the observer
 * channel, are left out unless ClientSettings.ShowObserversChat is on. The setting in force at the
 * last fill is kept so that NeedRefresh asks for a rebuild when it changes, even with the same
 * replay selected.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// The chat messages of the selected replay in game time order.
    /// </summary>
    public class ChatsPanel : ReplayInfomationPanel
    {
        /// <summary>
        /// Indexed by ChatChannel.
        /// </summary>
        private static readonly string[] channelNames = { "所有人", "盟友", "观看者", "私聊" };

        private System.ComponentModel.IContainer components = null;
        private ListView listView1;
        private ColumnHeader colTime;
        private ColumnHeader colPlayer;
        private ColumnHeader colChannel;
        private ColumnHeader colMessage;
        /// <summary>
        /// Value of ShowObserversChat used for the current rows; NeedRefresh compares the setting
        /// against it.
        /// </summary>
        private bool observersShown;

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
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.colPlayer = new System.Windows.Forms.ColumnHeader();
            this.colChannel = new System.Windows.Forms.ColumnHeader();
            this.colMessage = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colTime,
            this.colPlayer,
            this.colChannel,
            this.colMessage});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.FullRowSelect = true;
            this.listView1.Location = new System.Drawing.Point(0, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(567, 355);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // colTime
            // 
            this.colTime.Text = "时间";
            // 
            // colPlayer
            // 
            this.colPlayer.Text = "玩家";
            this.colPlayer.Width = 100;
            // 
            // colChannel
            // 
            this.colChannel.Text = "频道";
            // 
            // colMessage
            // 
            this.colMessage.Text = "内容";
            this.colMessage.Width = 300;
            // 
            // ChatsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView1);
            this.Name = "ChatsPanel";
            this.Size = new System.Drawing.Size(567, 355);
            this.ResumeLayout(false);
        }

        #endregion

        public ChatsPanel()
        {
            InitializeComponent();
        }

        protected override bool NeedRefresh()
        {
            // Refreshes also when only the observer-chat setting has changed since the list was
            // filled.
            return base.NeedRefresh() || this.observersShown != ClientSettings.ShowObserversChat;
        }

        protected override void ClearLastStatus()
        {
            this.listView1.Items.Clear();
        }

        protected override void ShowReplayInfo()
        {
            // Recorded before the loop so that the filter and NeedRefresh work from the same
            // value.
            this.observersShown = ClientSettings.ShowObserversChat;
            this.listView1.BeginUpdate();
            foreach (ChatInfo chat in this.SelectedReplay.Chats)
            {
                // A message is hidden if either its sender is an observer or it went to the
                // observer channel.
                if (!this.observersShown && (chat.Player.IsObserver || chat.Channel == ChatChannel.Observers))
                {
                    continue;
                }
                // chat.Time is in milliseconds of game time.
                ListViewItem item = new ListViewItem(ReplayHelper.TimeSpan2String(new TimeSpan(0, 0, 0, 0, chat.Time)));
                // Without this the list view applies the row style to every subitem, and the name
                // color set below would not show.
                item.UseItemStyleForSubItems = false;
                ListViewItem.ListViewSubItem name = item.SubItems.Add(chat.Player.Name);
                // Observers keep the default text color; only players get their player color.
                if (!chat.Player.IsObserver)
                {
                    name.ForeColor = Color.FromName(chat.Player.Color.ToString());
                }
                // channelNames is indexed by (int)chat.Channel, so it needs one name for each
                // ChatChannel value.
                item.SubItems.Add(channelNames[(int)chat.Channel]);
                item.SubItems.Add(chat.Message);
                this.listView1.Items.Add(item);
            }
            this.listView1.EndUpdate();
        }
    }
}
