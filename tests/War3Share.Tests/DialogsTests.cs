/*
 * Drives the client's WinForms dialogs in-process. Each test gets a ClientSandbox, so settings,
 * database and event sets are fresh in a temp folder and restored afterwards. Tests build forms
 * directly, read and set their private controls by field name, call their click handlers through
 * reflection, and pump the message loop until background work ends. Modal dialogs opened by a
 * handler are answered through Answer. The update test downloads from an HttpListener on a free
 * loopback port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.AutoUpdate;
using Obmevia.War3Share.Client.Controls;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Dialogs;
using Obmevia.War3Share.Utility;
using Obmevia.War3Share.W3gParser;
using Xunit;
using static War3Share.Tests.ClientSandbox;

namespace War3Share.Tests
{
    public class DialogsTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the sandbox exists before dir is
        /// taken from it.
        /// </summary>
        private readonly ClientSandbox sandbox = new ClientSandbox();
        private readonly string dir;

        public DialogsTests()
        {
            this.dir = this.sandbox.Dir;
        }

        public void Dispose()
        {
            this.sandbox.Dispose();
        }

        private string WriteReplay(string path, string opponent)
        {
            return ClientSandbox.Write(Path.Combine(this.dir, path), "Maps\\(2)EchoIsles.w3x", opponent, 60000);
        }

        /// <summary>
        /// Shows a ReplaySelector on main at ClientSettings.LastDirectory and runs a menu item of its
        /// folder tree, answering the dialog it opens. Returns the replay list.
        /// </summary>
        private static DataGridView RunTreeMenu(Form main, string handler, Action<Form> answer)
        {
            // The menu handlers live on the folder tree, so they are clicked on directoryTreeView1
            // and not on the selector.
            var selector = new ReplaySelector { Dock = DockStyle.Fill };
            main.Controls.Add(selector);
            // Showing the form creates the controls' handles so their events and the list load
            // run.
            main.Show();
            // The lambda returns true only because Answer needs a result; Answer also asserts the
            // dialog's answer was used.
            Answer(() =>
            {
                Click(Get<Control>(selector, "directoryTreeView1"), handler);
                return true;
            }, answer);
            return Get<DataGridView>(selector, "dataGridView1");
        }

        [Fact]
        public void RenameSettingsPreviewAsTypedAndSavedForMassRename()
        {
            string replays = Path.Combine(this.sandbox.War3(), "replay");
            File.WriteAllText(Path.Combine(ClientSettings.War3Path, "game.dll"), "");
            string file = this.WriteReplay(Path.Combine(replays, "r.w3g"), "B");
            Replay replay = new ReplayParser(file).Parse();
            using (var form = new RenameSettingsForm(replay))
            {
                // With player template "<name>" and replay template "<map>_<teams>", the map name
                // is followed by the teams joined with "-vs-".
                Get<TextBox>(form, "txtPlayerTemplate").Text = "<name>";
                Get<TextBox>(form, "txtReplayTemplate").Text = "<map>_<teams>";
                Assert.Equal("(2)EchoIsles_A-vs-B.w3g", Get<TextBox>(form, "txtPreview").Text);
                // OK saves the templates, which the mass rename below then applies.
                Click(form, "btnOK_Click");
            }

            ClientSettings.LastDirectory = replays;
            using (var main = new Form())
            {
                main.Controls.AddRange(new Control[] { new StatusPanel(), new ReplayCommandPanel() });
                DataGridView grid = RunTreeMenu(main, "mnuMassRename_Click", f =>
                {
                    // OK starts the rename; the Close button is enabled again once it finishes,
                    // and only then is the dialog closed.
                    Click(f, "btnOK_Click");
                    PumpUntil(() => Get<Button>(f, "btnClose").Enabled);
                    Click(f, "btnClose_Click");
                });
                string renamed = Path.Combine(replays, "(2)EchoIsles_A-vs-B.w3g");
                Assert.True(File.Exists(renamed));
                // The grid's third column shows the file name without ".w3g".
                Assert.Equal("(2)EchoIsles_A-vs-B", grid.Rows[0].Cells[2].Value);

                // A row whose file is gone selects nothing, and watching or saving it does nothing.
                File.Move(renamed, file);
                // Moving the file back leaves this row pointing at a path that no longer exists.
                grid.Rows[0].Selected = true;
                Assert.Null(PostOffice.SelectedReplay);
                PostOffice.NotifyRequestWatchReplay();
                PostOffice.NotifyRequestSaveReplays();
                Assert.False(DataProvider.Instance.IsReplaySaved(replay.Hash));
            }
        }

        [Fact]
        public void MassSaveSavesFolderWithSubfoldersDeletesSavedAndSkipsUnreadable()
        {
            // With this setting, each replay that is saved is also deleted from disk.
            ClientSettings.DeleteAfterSave = true;
            string replays = Path.Combine(this.sandbox.War3(), "replay");
            string top = this.WriteReplay(Path.Combine(replays, "a.w3g"), "B");
            string sub = this.WriteReplay(Path.Combine(replays, "sub", "c.w3g"), "C");
            string bad = Path.Combine(replays, "bad.w3g");
            // Three bytes are no replay, so this file is skipped rather than saved.
            File.WriteAllBytes(bad, new byte[] { 1, 2, 3 });
            var saved = new List<Replay>();
            EventHandler<ReplayEventArgs> onSaved = (s, e) => saved.Add(e.Replay);
            PostOffice.ReplaySaved += onSaved;
            ClientSettings.LastDirectory = replays;
            try
            {
                using (var main = new Form())
                {
                    DataGridView grid = RunTreeMenu(main, "mnuMassSave_Click", form =>
                    {
                        // The field name is used as it stands in the form.
                        Get<CheckBox>(form, "chkInculdeSubDirectory").Checked = true;
                        Click(form, "btnOK_Click");
                        PumpUntil(() => Get<Button>(form, "btnClose").Enabled);
                        // The message reports 2 saved: the top file and the subfolder file, but
                        // not the unreadable one.
                        Assert.Contains("共收藏了2个录像", Get<Label>(form, "lblMessage").Text);
                        Click(form, "btnClose_Click");
                    });
                    // The list shows the folder as it now is: only the unreadable file is left.
                    Assert.Equal(new object[] { "bad" }, grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[2].Value));
                }
            }
            finally
            {
                // Unsubscribed in finally, so the handler is removed even when an assertion fails.
                PostOffice.ReplaySaved -= onSaved;
            }

            Assert.Equal(2, saved.Count);
            Assert.All(saved, r => Assert.True(DataProvider.Instance.IsReplaySaved(r.Hash)));
            Assert.Equal(new[] { false, false, true }, new[] { File.Exists(top), File.Exists(sub), File.Exists(bad) });
        }

        [Fact]
        public void SearchFindsSavedReplayByPlayerAndDateAndSelectsIt()
        {
            Replay moon = new ReplayParser(this.WriteReplay("m.w3g", "Moon")).Parse();
            // Saved at 23:00 on the same day the search's upper bound is set to, so finding it
            // shows the bound covers the whole day.
            DataProvider.Instance.SaveReplay(moon, new DateTime(2009, 3, 21, 23, 0, 0));
            // Grubby's replay is on the same map and day, so only the keyword "moon" separates the
            // two.
            DataProvider.Instance.SaveReplay(new ReplayParser(this.WriteReplay("g.w3g", "Grubby")).Parse(), new DateTime(2009, 3, 21));
            using (var form = new ReplaySearchForm())
            {
                form.Show();
                ListView list = Get<ListView>(form, "lvResults");
                DateTimePicker from = Get<DateTimePicker>(form, "dtpFrom");
                DateTimePicker to = Get<DateTimePicker>(form, "dtpTo");
                Get<TextBox>(form, "txtKeywords").Text = "moon echo";
                from.Value = to.Value = new DateTime(2009, 3, 21);
                from.Checked = to.Checked = true;
                Click(form, "btnSearch_Click");
                Assert.Single(list.Items);

                // Selecting a result publishes it as the selected replay and replay info through
                // PostOffice.
                list.Items[0].Selected = true;
                Assert.Equal(moon.Hash, PostOffice.SelectedReplay.Hash);
                Assert.Equal(moon.Hash, PostOffice.SelectedReplayInfos[0].Hash);

                // A lower bound after both save times leaves no results.
                from.Value = new DateTime(2009, 3, 22);
                Click(form, "btnSearch_Click");
                Assert.Empty(list.Items);
            }
            PostOffice.SelectedReplay = null;
            PostOffice.SelectedReplayInfos = null;
            // Selecting the result wrote the replay to its temp path, which is removed here.
            File.Delete(ReplayParser.GetTempFilePath(moon.Hash));
        }

        [Fact]
        public void FirstRunRefusesFolderWithoutWar3AndStoresOneWithIt()
        {
            string war3 = Path.Combine(this.dir, "war3");
            Directory.CreateDirectory(war3);
            using (var form = new FirstRunForm())
            {
                Get<TextBox>(form, "txtPath").Text = war3;
                Click(form, "btnOK_Click");
                // Without war3.exe in the folder the form refuses it.
                Assert.False(form.OK);

                File.WriteAllText(Path.Combine(war3, "war3.exe"), "");
                Click(form, "btnOK_Click");
                Assert.True(form.OK);
            }
            Assert.Equal(war3, ClientSettings.War3Path);
            // The chosen path is also written to the settings file as a "war3-dir=" line.
            Assert.Contains("war3-dir=" + war3, File.ReadAllText(Path.Combine(this.dir, "war3share.settings")));
        }

        /// <summary>
        /// Serves "new" at /new and 404 elsewhere on 127.0.0.1; returns the base url.
        /// </summary>
        private static HttpListener Serve(out string url)
        {
            // Binding to port 0 lets the system pick a free port, which is read and released for
            // the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = string.Format("http://127.0.0.1:{0}/", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread does not keep the test process alive; closing the listener makes
            // GetContext throw, which ends the loop quietly.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        HttpListenerContext ctx = listener.GetContext();
                        byte[] body = Encoding.ASCII.GetBytes("new");
                        // The body "new" is sent even with 404, so a failed download is known only
                        // from the status.
                        ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/new" ? 200 : 404;
                        ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static UpdateProgressForm RunUpdate(params string[] namesAndUrls)
        {
            var info = new UpgradeInfo();
            for (int i = 0; i < namesAndUrls.Length; i += 2)
            {
                // Arguments come in pairs: a file name, then the URL it is downloaded from.
                info.Files.Add(new UpgradeFile { Name = namesAndUrls[i], Url = namesAndUrls[i + 1] });
            }
            var form = new UpdateProgressForm(info);
            form.Show();
            // Waits until the form either closes with OK or changes its cancel button text to
            // "关闭", which is how a failed run ends.
            PumpUntil(() => form.DialogResult == DialogResult.OK || Get<Button>(form, "btnCancel").Text == "关闭");
            return form;
        }

        [Fact]
        public void UpdateDownloadsFileKeepingOldAndChangesNothingWhenOneFails()
        {
            string name = Path.GetRandomFileName();
            // The target sits in the application folder, where the update writes its files.
            string target = Path.Combine(Application.StartupPath, name);
            string url;
            HttpListener listener = Serve(out url);
            try
            {
                File.WriteAllText(target, "old");
                // One file downloads and the other gets a 404, so the whole update fails.
                using (UpdateProgressForm form = RunUpdate(name, url + "new", name + "2", url + "missing"))
                {
                    Assert.Contains("失败", Get<Label>(form, "lblStatus").Text);
                }
                // The existing file is untouched and no ".download" file is left, so nothing is
                // replaced unless every download succeeds.
                Assert.Equal("old", File.ReadAllText(target));
                Assert.False(File.Exists(target + ".download"));

                using (UpdateProgressForm form = RunUpdate(name, url + "new"))
                {
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                }
                // After a successful update the new content is in place and the previous one is
                // kept beside it as ".old".
                Assert.Equal(new[] { "new", "old" }, new[] { File.ReadAllText(target), File.ReadAllText(target + ".old") });
            }
            finally
            {
                listener.Close();
                // These files are in the application folder, outside the sandbox, so they are
                // removed here.
                File.Delete(target);
                File.Delete(target + ".old");
            }
        }
    }
}
