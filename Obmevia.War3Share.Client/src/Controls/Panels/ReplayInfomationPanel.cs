using System;
using System.Windows.Forms;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    /// <summary>
    /// Base of the panels that show the selected replay. A panel is refreshed only while it is
    /// visible and only when NeedRefresh says what it shows is out of date, so hidden tab pages
    /// catch up when they are shown.
    /// </summary>
    public class ReplayInfomationPanel : UserControl
    {
        private bool refreshed;
        private Replay shownReplay;
        private bool shownIcons;

        protected Replay SelectedReplay
        {
            get { return PostOffice.SelectedReplay; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PostOffice.SelectedReplayChanged += this.SelectionChanged;
            if (this.CareAboutIcons())
            {
                ClientSettings.ShowIconsChanged += this.SelectionChanged;
            }
            this.RefreshInfomation();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            this.RefreshInfomation();
        }

        protected override void Dispose(bool disposing)
        {
            PostOffice.SelectedReplayChanged -= this.SelectionChanged;
            ClientSettings.ShowIconsChanged -= this.SelectionChanged;
            base.Dispose(disposing);
        }

        /// <summary>
        /// PostOffice raises its events on the caller's thread, which may be a worker thread.
        /// </summary>
        protected void SelectionChanged(object sender, EventArgs e)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(this.RefreshInfomation));
            }
            else
            {
                this.RefreshInfomation();
            }
        }

        protected virtual void ClearLastStatus()
        {
        }

        protected virtual void ShowReplayInfo()
        {
        }

        protected virtual bool NeedRefresh()
        {
            return !this.refreshed || this.shownReplay != this.SelectedReplay
                || (this.CareAboutIcons() && this.shownIcons != ClientSettings.ShowIcons);
        }

        protected virtual bool CareAboutIcons()
        {
            return false;
        }

        protected void RefreshInfomation()
        {
            if (this.IsDisposed || !this.Visible || !this.NeedRefresh())
            {
                return;
            }
            this.ClearLastStatus();
            this.refreshed = true;
            this.shownReplay = this.SelectedReplay;
            this.shownIcons = ClientSettings.ShowIcons;
            if (this.shownReplay != null)
            {
                this.ShowReplayInfo();
            }
        }
    }
}
