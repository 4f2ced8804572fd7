// SKELETON (compile only): replaced by the selector and panels (issue 8). Delete this file when the real classes exist.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Obmevia.War3Share.W3gParser;

namespace Obmevia.War3Share.Client.Controls.Panels
{
    public class ReplayInfomationPanel : UserControl
    {
        protected Replay SelectedReplay { get { throw new NotImplementedException(); } }
        protected virtual void ClearLastStatus() { throw new NotImplementedException(); }
        protected virtual void ShowReplayInfo() { throw new NotImplementedException(); }
        protected virtual bool NeedRefresh() { throw new NotImplementedException(); }
        protected virtual bool CareAboutIcons() { throw new NotImplementedException(); }
        protected void RefreshInfomation() { throw new NotImplementedException(); }
    }

    public class PlayerInfomationPanel : ReplayInfomationPanel
    {
        protected List<Player> SelectedPlayers { get { throw new NotImplementedException(); } }
        protected virtual void ShowPlayersInfo() { throw new NotImplementedException(); }
    }

    public class BasicInfoPanel : ReplayInfomationPanel { }
    public class OverviewPanel : ReplayInfomationPanel { }
    public class ChatsPanel : ReplayInfomationPanel { }
    public class UnitsPanel : PlayerInfomationPanel { }
    public class BuildingsPanel : PlayerInfomationPanel { }
    public class ApmCurvePanel : PlayerInfomationPanel { }
    public class ActionTypesPanel : PlayerInfomationPanel { }
}

namespace Obmevia.War3Share.Client.Controls
{
    public class ReplaySelector : UserControl { }
}

namespace Obmevia.War3Share.Client.Controls.Common
{
    public class LinkedLabel : Label
    {
        public string Url { get; set; }
    }
}

namespace Obmevia.War3Share.Client
{
    internal static class OgameUrlBuilder
    {
        public static string GetSearchUrlByPlayerId(bool isDota, string name) { throw new NotImplementedException(); }
    }
}
