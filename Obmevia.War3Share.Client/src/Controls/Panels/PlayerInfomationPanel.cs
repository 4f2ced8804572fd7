using System;
using System.Collections.Generic;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// Base of the panels that show the checked players of the selected replay.
    /// </summary>
    public class PlayerInfomationPanel : ReplayInfomationPanel
    {
        private List<Player> shownPlayers;

        protected List<Player> SelectedPlayers
        {
            get { return PostOffice.SelectedPlayers; }
        }

        protected override void OnLoad(EventArgs e)
        {
            PostOffice.SelectedPlayersChanged += this.SelectionChanged;
            base.OnLoad(e);
        }

        protected override void Dispose(bool disposing)
        {
            PostOffice.SelectedPlayersChanged -= this.SelectionChanged;
            base.Dispose(disposing);
        }

        protected override bool NeedRefresh()
        {
            // PostOffice replaces the list on every change, so comparing references is enough.
            return base.NeedRefresh() || (this.SelectedReplay != null && this.shownPlayers != this.SelectedPlayers);
        }

        protected override void ShowReplayInfo()
        {
            this.shownPlayers = this.SelectedPlayers;
            this.ShowPlayersInfo();
        }

        protected virtual void ShowPlayersInfo()
        {
        }
    }
}
