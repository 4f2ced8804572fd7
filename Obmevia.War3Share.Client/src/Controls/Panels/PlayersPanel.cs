/*
 * Shows one checkable row per non-observer player of the selected replay, a comma-separated
 * observer line, and a link label per human player. The check marks mirror the shared selection in
 * PostOffice.SelectedPlayers: checking rows writes the whole checked set there, while selection
 * changes from PostOffice are applied back to the rows with the ItemChecked handler detached, so
 * the two directions do not feed each other. The select-all box follows the same
 * detach-and-reattach pattern. A change of the play-result setting calls RefreshInfomation, and
 * NeedRefresh reports true while the shown state differs from the setting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obmevia.War3Share.Client.Controls.Common;
using Obmevia.War3Share.Client.Controls.InfoList;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    internal partial class PlayersPanel : ReplayInfomationPanel
    {
        /// <summary>
        /// The ShowPlayResult value in force when the rows were last built; NeedRefresh compares
        /// the current setting against it.
        /// </summary>
        private bool resultShown;
        /// <summary>
        /// Link labels created at run time, kept so ClearLastStatus can remove and dispose them and
        /// so each new label can be placed after the last one.
        /// </summary>
        private readonly List<LinkedLabel> labels = new List<LinkedLabel>();

        public PlayersPanel()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.lblPlayerTitle.Image = Properties.Resources.users.ToBitmap();
            PostOffice.SelectedPlayersChanged += PostOffice_SelectedPlayersChanged;
            ClientSettings.ShowPlayResultChanged += ClientSettings_ShowPlayResultChanged;
            this.mnuCopy.Image = Properties.Resources.copy.ToBitmap();
        }

        private void ClientSettings_ShowPlayResultChanged(object sender, EventArgs e)
        {
            RefreshInfomation();
        }

        private void PostOffice_SelectedPlayersChanged(object sender, EventArgs e)
        {
            // Setting Checked below would otherwise run NotifySelectedPlayersChanged and write the
            // selection straight back to PostOffice.
            this.listView1.ItemChecked -= this.listView1_ItemChecked;

            Player p;
            foreach (ListViewItem item in this.listView1.Items)
            {
                // Every row's Tag holds its Player, set in ShowReplayInfo.
                p = (Player)item.Tag;
                if (PostOffice.SelectedPlayers.Contains(p))
                {
                    item.Checked = true;
                }
                else
                {
                    item.Checked = false;
                }
            }

            this.listView1.ItemChecked += this.listView1_ItemChecked;


            // Detached so that setting Checked does not run chkSelectAll_CheckedChanged and
            // re-check or uncheck every row.
            this.chkSelectAll.CheckedChanged -= chkSelectAll_CheckedChanged;

            // Only counts are compared: four rows with four selected players checks the box, three
            // unchecks it, and no rows with an empty selection also checks it.
            if (this.listView1.Items.Count == PostOffice.SelectedPlayers.Count)
            {
                this.chkSelectAll.Checked = true;
            }
            else
            {
                this.chkSelectAll.Checked = false;
            }

            this.chkSelectAll.CheckedChanged += chkSelectAll_CheckedChanged;
        }


        protected override void ClearLastStatus()
        {
            this.listView1.ContextMenuStrip = null;
            this.listView1.Items.Clear();
            this.lblObservers.Text = null;
            // The label is drawn in the background colour so it stays invisible until a human
            // player turns it back to ControlText.
            this.lblMoreReplays.ForeColor = Color.FromKnownColor(KnownColor.Control);
            // Each run-time label is taken off the panel and disposed, and the list is emptied so
            // the next layout starts again beside lblMoreReplays.
            foreach (LinkedLabel label in this.labels)
            {
                this.Controls.Remove(label);
                label.Dispose();
            }
            this.labels.Clear();
        }

        protected override void ShowReplayInfo()
        {
            this.listView1.BeginUpdate();
            this.listView1.ContextMenuStrip = contextMenuStrip1;
            // Detached while rows are built so the initial check marks copy
            // PostOffice.SelectedPlayers without publishing it back.
            this.listView1.ItemChecked -= this.listView1_ItemChecked;

            StringBuilder sbObs = new StringBuilder();
            sbObs.Append("观看者:");

            foreach (Player p in this.SelectedReplay.Players)
            {
                if (!p.IsObserver)
                {
                    ListViewItem li = new ListViewItem(p.Name);
                    // Turning off the item style lets the first cell alone take the player's
                    // colour, looked up by the colour value's name.
                    li.UseItemStyleForSubItems = false;
                    li.SubItems[0].ForeColor = Color.FromName(p.Color.ToString());

                    if (p.IsComputer)
                    {
                        li.SubItems.Add("电脑");
                    }
                    else
                    {
                        li.SubItems.Add("玩家");
                    }

                    li.SubItems.Add(p.Race.ToString());
                    li.SubItems.Add(p.TeamNo.ToString());
                    li.SubItems.Add(p.Handicap.ToString() + "%");
                    li.SubItems.Add(p.Actions.ToString());
                    li.SubItems.Add(ReplayHelper.TimeSpan2String(p.GetTime()));
                    // The "N" format uses the current culture with two decimals, e.g. 123.456
                    // shows as 123.46.
                    li.SubItems.Add(p.Apm.ToString("N"));
                    li.SubItems.Add(p.Kills.ToString());
                    li.SubItems.Add(p.Death.ToString());
                    li.SubItems.Add(p.CreepsKilled.ToString());
                    li.SubItems.Add(p.Denies.ToString());
                    li.SubItems.Add(p.Result.ToString());


                    if (PostOffice.SelectedPlayers.Contains(p))
                    {
                        li.Checked = true;
                    }
                    else
                    {
                        li.Checked = false;
                    }

                    // Only human players get a link, and the first one makes the label in front of
                    // the links visible.
                    if (!p.IsComputer)
                    {
                        lblMoreReplays.ForeColor = Color.FromKnownColor(KnownColor.ControlText);
                        LinkedLabel l = new LinkedLabel();
                        l.AutoSize = true;
                        l.Text = p.Name;
                        l.Url = OgameUrlBuilder.GetSearchUrlByPlayerId(this.SelectedReplay.IsDota, p.Name);

                        Point loc;
                        // Links run left to right with a 4 px gap: with lblMoreReplays at x = 1
                        // and 59 px wide the first sits at x = 64, and if that one is 40 px wide
                        // the next goes to x = 108.
                        if (this.labels.Count > 0)
                        {
                            loc = this.labels[this.labels.Count - 1].Location;
                            loc.Offset(this.labels[this.labels.Count - 1].Width + 4, 0);
                        }
                        else
                        {
                            loc = this.lblMoreReplays.Location;
                            loc.Offset(this.lblMoreReplays.Width + 4, 0);
                        }

                        l.Location = loc;
                        // Sharing lblMoreReplays's anchor keeps the links on its row when the
                        // panel resizes.
                        l.Anchor = this.lblMoreReplays.Anchor;

                        this.labels.Add(l);
                        this.Controls.Add(l);
                    }

                    li.Tag = p;
                    this.listView1.Items.Add(li);
                }
                else
                {
                    // Each observer is appended as " name,", so two observers give "…: A, B,"
                    // before the trim below.
                    sbObs.AppendFormat(" {0},", p.Name);
                }
            }

            // Drops the trailing comma; with no observers the last character is the colon, so the
            // label keeps only its prefix.
            if (sbObs[sbObs.Length - 1] == ',')
            {
                sbObs.Length -= 1;
            }

            this.lblObservers.Text = sbObs.ToString();

            ResizeColumns();

            this.listView1.ItemChecked += this.listView1_ItemChecked;
            this.listView1.EndUpdate();
            // Recorded after the columns were sized, so a later toggle of the setting makes
            // NeedRefresh true and the result column is shown or hidden on the next build.
            this.resultShown = ClientSettings.ShowPlayResult;
        }

        /// <summary>
        /// Each column is first sized to its content or header; afterwards columns that should not
        /// show are hidden by setting their width to zero.
        /// </summary>
        private void ResizeColumns()
        {
            this.listView1.AutoResizeColumn(this.colActions.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colApm.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(this.colController.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colCreeps.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colDeaths.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colDenies.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colHandicap.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colKills.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colPlayer.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(this.colRace.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
            this.listView1.AutoResizeColumn(this.colTeam.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colTime.Index, ColumnHeaderAutoResizeStyle.HeaderSize);
            this.listView1.AutoResizeColumn(this.colWinLose.Index, ColumnHeaderAutoResizeStyle.HeaderSize);

            if (!this.SelectedReplay.HasDotaStatistics)
            {
                //不是dota录像则隐藏相应的列
                this.colKills.Width = 0;
                this.colDeaths.Width = 0;
                this.colCreeps.Width = 0;
                this.colDenies.Width = 0;
            }

            // The result column is hidden by width only, so it still holds its values.
            if (!ClientSettings.ShowPlayResult)
            {
                this.colWinLose.Width = 0;
            }
        }

        protected override bool NeedRefresh()
        {
            // Refresh when the base panel asks for it or when the play-result setting differs from
            // the one the rows were built with.
            return base.NeedRefresh() || !(this.resultShown == ClientSettings.ShowPlayResult);
        }

        private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            NotifySelectedPlayersChanged();
        }

        /// <summary>
        /// The whole checked set, in row order, replaces the shared selection rather than adding or
        /// removing the one row that changed.
        /// </summary>
        private void NotifySelectedPlayersChanged()
        {
            List<Player> players = new List<Player>();
            foreach (ListViewItem item in this.listView1.Items)
            {
                if (item.Checked)
                {
                    players.Add((Player)item.Tag);
                }
            }

            PostOffice.SelectedPlayers = players;
        }

        /// <summary>
        /// Rows are set with the handler detached so four rows produce one notification afterwards
        /// instead of four.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            this.listView1.ItemChecked -= this.listView1_ItemChecked;
            foreach (ListViewItem item in this.listView1.Items)
            {
                item.Checked = this.chkSelectAll.Checked;
            }
            this.listView1.ItemChecked += this.listView1_ItemChecked;
            NotifySelectedPlayersChanged();
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            // Nothing is copied while no replay is selected.
            if (this.SelectedReplay != null)
            {
                ReplayHelper helper = new ReplayHelper(this.SelectedReplay);
                Clipboard.SetText(helper.GetPlayerInfoString());
            }
        }
    }
}
