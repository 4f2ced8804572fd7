/*
 * Hosts the replay selector and the detail panels on a shown form in a sandboxed client. It drives
 * them only through PostOffice: setting SelectedReplay or SelectedPlayers, or raising open and
 * save notifications, then reading back what each panel shows. Each test gets a fresh sandbox
 * whose game folder holds one melee replay, a.w3g, built by ReplayParserTests. Dispose closes the
 * form before the sandbox. Controls are located by type with a depth-first search, so the tests
 * use the first control of each type in child order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.Controls;
using Obmevia.War3Share.Client.Controls.Panels;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;
using Xunit;

namespace War3Share.Tests
{
    public class PanelsTests : IDisposable
    {
        private readonly ClientSandbox sandbox = new ClientSandbox();
        private readonly string replays;
        private readonly Form form = new Form { Size = new Size(1000, 700) };

        public PanelsTests()
        {
            this.replays = Path.Combine(this.sandbox.War3(), "replay");
            Directory.CreateDirectory(this.replays);
            File.WriteAllBytes(Path.Combine(this.replays, "a.w3g"), ReplayParserTests.MeleeReplay());
        }

        public void Dispose()
        {
            this.form.Dispose();
            this.sandbox.Dispose();
        }

        /// <summary>
        /// Pre-order search. Each child is tested, then searched inside before its next sibling, so
        /// a T nested in an earlier child wins over a later direct child. Returns null when none is
        /// found.
        /// </summary>
        private static T Find<T>(Control root) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                T found = c as T ?? Find<T>(c);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static string[] Column(DataGridView grid, int column)
        {
            // Reads one column as strings and sorts them, so the assertions do not depend on the
            // grid's row order.
            return grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[column].Value).OrderBy(n => n).ToArray();
        }

        [Fact]
        public void SelectorListsTheFolderSelectsTheOpenedFileAndShowsFavorites()
        {
            // A file with the replay extension but no replay inside. The selector still lists it.
            File.WriteAllText(Path.Combine(this.replays, "bad.w3g"), "not a replay");
            ClientSettings.LastDirectory = this.replays;
            ReplaySelector selector = new ReplaySelector { Dock = DockStyle.Fill };
            this.form.Controls.Add(selector);
            this.form.Show();
            DataGridView grid = Find<DataGridView>(selector);
            // Column 2 shows file names without the extension, so the folder yields a and bad.
            Assert.Equal(new[] { "a", "bad" }, Column(grid, 2));

            // Opening a file by path selects it and makes it the only selected info.
            PostOffice.NotifyOpenFileRequested(Path.Combine(this.replays, "a.w3g"));
            Replay replay = PostOffice.SelectedReplay;
            Assert.Equal("A vs B @ (2)EchoIsles", replay.GetName());
            Assert.Equal(replay.Hash, PostOffice.SelectedReplayInfos.Single().Hash);

            // The unreadable file is listed by its name but selects nothing.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == null).Cells[2];
            Assert.Null(PostOffice.SelectedReplay);
            Assert.Empty(PostOffice.SelectedReplayInfos);

            // After saving and notifying, column 0 flags the saved row. Sorting by Tag == null
            // puts the readable row (false) before the unreadable one.
            Assert.True(DataProvider.Instance.SaveReplay(replay));
            PostOffice.NotifyReplaySaved(replay);
            Assert.Equal(new object[] { true, false }, grid.Rows.Cast<DataGridViewRow>().OrderBy(r => r.Tag == null).Select(r => r.Cells[0].Value));

            TreeView tree = Find<TreeView>(selector);
            // The last tree node lists saved replays by their replay name rather than by file
            // name.
            tree.SelectedNode = tree.Nodes[tree.Nodes.Count - 1];
            Assert.Equal(new[] { "A vs B @ (2)EchoIsles" }, Column(grid, 2));
            // Deletes the file at the temp path for this hash so it does not remain after the
            // test.
            File.Delete(ReplayParser.GetTempFilePath(replay.Hash));
        }

        [Fact]
        public void SelectedReplayFillsTheTabsAndCheckedPlayersTheirColumns()
        {
            ReplayDetailsView details = new ReplayDetailsView { Dock = DockStyle.Fill };
            BasicInfoPanel basic = new BasicInfoPanel { Dock = DockStyle.Right };
            PlayersPanel players = new PlayersPanel { Dock = DockStyle.Bottom };
            this.form.Controls.AddRange(new Control[] { details, basic, players });
            this.form.Show();
            // With observers' chat hidden, C's line is dropped, leaving only the two players'
            // lines checked below.
            ClientSettings.ShowObserversChat = false;
            PostOffice.SelectedReplay = new FileReplayInfo(Path.Combine(this.replays, "a.w3g")).GetReplay();
            Assert.Contains("(2)EchoIsles", Find<ListView>(basic).Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));

            // A hidden tab is filled when it is shown.
            TabControl tabs = Find<TabControl>(details);
            ListView chats = Find<ListView>(Find<ChatsPanel>(details));
            Assert.Empty(chats.Items);
            // Tab 1 holds the chats. Selecting it fills the list from the replay that is already
            // selected.
            tabs.SelectedIndex = 1;
            Assert.Equal(new[] { "gl hf", "push" }, chats.Items.Cast<ListViewItem>().Select(i => i.SubItems[3].Text));

            // Tab 9 lists action types: a type column, then one column per checked player. A's
            // Build count of 5 matches the tally in the parser test.
            tabs.SelectedIndex = 9;
            ListView actions = Find<ListView>(Find<ActionTypesPanel>(details));
            Assert.Equal(new[] { "操作类型", "A", "B" }, actions.Columns.Cast<ColumnHeader>().Select(c => c.Text));
            Assert.Equal("5", actions.Items[(int)ActionType.Build].SubItems[1].Text);

            // Unchecking B's item drops B's column.
            Find<ListView>(players).Items[1].Checked = false;
            Assert.Equal(new[] { "操作类型", "A" }, actions.Columns.Cast<ColumnHeader>().Select(c => c.Text));

            // A selection made elsewhere also unchecks.
            PostOffice.SelectedPlayers = PostOffice.SelectedReplay.Players.Skip(1).Take(1).ToList();
            Assert.Equal(new[] { false, true }, Find<ListView>(players).Items.Cast<ListViewItem>().Select(i => i.Checked));

            // A change of replay with a player picked in the heroes tree shows no player of either
            // replay (B's units were shown, or ended the program once no replay was selected).
            tabs.SelectedIndex = 2;
            HeroesPanel heroes = Find<HeroesPanel>(details);
            TreeView tree = Find<TreeView>(heroes);
            Label units = ClientSandbox.Get<Label>(heroes, "lblMessage");
            Replay replay = PostOffice.SelectedReplay;
            foreach (Replay next in new[] { null, new FileReplayInfo(ClientSandbox.Write(Path.Combine(this.replays, "b.w3g"), "(2)EchoIsles", "D", 5000)).GetReplay() })
            {
                PostOffice.SelectedReplay = replay;
                tree.SelectedNode = tree.Nodes[0];
                Assert.Equal("A\r\n", units.Text);
                PostOffice.SelectedReplay = next;
                Assert.Empty(units.Text);
            }
        }
    }
}
