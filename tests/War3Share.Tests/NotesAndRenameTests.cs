/*
 * Drives the client's notes and automatic save-and-rename flows end to end. Replays are written to
 * disk and parsed, then pushed through PostOffice requests or the file watcher, while
 * ClientSandbox.Answer answers the dialogs that open in order. Each test checks that three places
 * agree: the notes stored in the replay file, the DataProvider database, and what the UI or
 * PostOffice exposes. PostOffice and ClientSettings are used through static members, so a setting
 * or handler set in one step carries into the later steps of the same test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.Controls;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;
using Xunit;

namespace War3Share.Tests
{
    public class NotesAndRenameTests
    {
        /// <summary>
        /// Game length in milliseconds (4 × 60 000). It is written into replays that must count as
        /// long enough to be saved, unlike the 170 000 ms one further down.
        /// </summary>
        private const int FourMinutes = 240000;

        [Fact]
        public void NotingAnUnsavedReplayAsksToSaveThenKeepsNotesInFileAndDatabase()
        {
            using (var box = new ClientSandbox())
            using (var form = new Form())
            {
                string file = ClientSandbox.Write(Path.Combine(box.Dir, "a.w3g"), "Maps\\(2)EchoIsles.w3x", "B", FourMinutes);
                Replay replay = new ReplayParser(file).Parse();
                form.Controls.Add(new ReplayCommandPanel());
                form.Show();
                var saved = new List<Replay>();
                PostOffice.ReplaySaved += (s, e) => saved.Add(e.Replay);
                // Raises the noting request for the replay parsed above. The handlers passed to
                // Answer with it take the dialogs this opens, in order.
                Func<bool> note = () =>
                {
                    PostOffice.NotifyRequestReplayNoting(replay);
                    return true;
                };

                // Declining the save question must leave the replay unsaved, so no notes dialog is
                // handled.
                ClientSandbox.Answer(note, f => f.DialogResult = DialogResult.No);
                Assert.False(DataProvider.Instance.IsReplaySaved(replay.Hash));

                // Accepting the save opens the notes dialog, which the second lambda fills. The
                // rating 4 and a non-ASCII tag check that the text survives the round trip.
                ClientSandbox.Answer(note, f => f.DialogResult = DialogResult.Yes, f =>
                {
                    ClientSandbox.Get<NumericUpDown>(f, "numRating").Value = 4;
                    ClientSandbox.Get<TextBox>(f, "txtTags").Text = "决赛";
                    f.DialogResult = DialogResult.OK;
                });

                // Parsing the file anew proves the notes went into the replay itself and that
                // writing them left its hash unchanged.
                Replay reread = new ReplayParser(file).Parse();
                Assert.Equal(new[] { "4", "决赛" }, new[] { reread.CustomData["Rating"], reread.CustomData["Tags"] });
                Assert.Equal(replay.Hash, reread.Hash);
                ReplayInfo info = DataProvider.Instance.GetSavedReplays(0).Single();
                Assert.Equal(new[] { "4", "决赛" }, new[] { info.CustomData["Rating"], info.CustomData["Tags"] });
                // ReplaySaved must have been raised exactly once, for this replay.
                Assert.Equal(replay.Hash, saved.Single().Hash);
                Assert.Equal("决赛", PostOffice.SelectedReplay.CustomData["Tags"]);

                // A note on a renamed saved replay leaves its row's name and save time.
                box.War3();
                var selector = new ReplaySelector();
                form.Controls.Add(selector);
                // Renames the replay in the database only. The row check below expects the later
                // notes update to keep this name and the original save time (info.Time).
                DataProvider.Instance.RenameReplay(replay.Hash, "决赛录像");
                PostOffice.CurrentDirectory = null;
                // Only one handler is given: the replay is already saved, so the notes dialog
                // opens without the save question.
                ClientSandbox.Answer(note, f =>
                {
                    ClientSandbox.Get<TextBox>(f, "txtTags").Text = "冠军";
                    f.DialogResult = DialogResult.OK;
                });
                // Cells 2 and 6 of the first row hold the shown name and the save time, and the
                // row's Tag carries the ReplayInfo with the new tags.
                DataGridViewRow row = ClientSandbox.Get<DataGridView>(selector, "dataGridView1").Rows[0];
                Assert.Equal(new object[] { "决赛录像", info.Time }, new[] { row.Cells[2].Value, row.Cells[6].Value });
                Assert.Equal("冠军", ((ReplayInfo)row.Tag).CustomData["Tags"]);
            }
        }

        [Fact]
        public void NewLastReplayIsSavedAndRenamedOnceTheSettingsTurnItOn()
        {
            using (var box = new ClientSandbox())
            using (var watcher = new ReplayFileWatcher())
            {
                // War3() returns the sandboxed game folder, and LastReplay.w3g is dropped into its
                // replay subfolder for the watcher to pick up.
                string replays = Path.Combine(box.War3(), "replay");
                // With these templates, players A and B join as A_vs_B and the map path reduces to
                // its name, giving A_vs_B@(2)EchoIsles.w3g.
                new RenameOptions { PlayerTemplate = "<name>", PlayerCat = "+", TeamCat = "_vs_", ReplayTemplate = "<teams>@<map>" }.Save();
                ClientSettings.AutoRenameLastReplay = true;
                ClientSettings.AutoSaveReplay = true;

                ClientSandbox.Write(Path.Combine(replays, "LastReplay.w3g"), "Maps\\(2)EchoIsles.w3x", "B", FourMinutes);
                string renamed = Path.Combine(replays, "A_vs_B@(2)EchoIsles.w3g");
                // The watcher works on its own, so the loop polls every 50 ms for up to 10 s. A
                // timeout is left for the assertions below to report.
                Stopwatch wait = Stopwatch.StartNew();
                while (!File.Exists(renamed) && wait.Elapsed < TimeSpan.FromSeconds(10))
                    Thread.Sleep(50);

                // Exactly one file in the folder shows LastReplay.w3g was moved rather than
                // copied.
                Assert.Equal(new[] { renamed }, Directory.GetFiles(replays));
                Assert.True(DataProvider.Instance.IsReplaySaved(new ReplayParser(renamed).Parse().Hash));
            }
        }

        [Fact]
        public void ShortReplaysAreLeftAndOnlyLastReplayIsRenamed()
        {
            using (var box = new ClientSandbox())
            {
                box.War3();
                ClientSettings.AutoRenameLastReplay = true;
                ClientSettings.AutoSaveReplay = true;
                // Flags other than True/False read as false.
                ClientSettings.RenameOptions = "<name>######+######_vs_######<teams>######是######否";
                using (var watcher = new ReplayFileWatcher())
                {
                    string dir = Path.Combine(box.Dir, "in");
                    // Writes a replay into dir and parses it before the watcher acts, so FileName
                    // keeps the original path. It then calls the private FileCreated handler by
                    // reflection, so the watcher runs at once rather than on a file system event.
                    Func<string, string, int, Replay> created = (name, opponent, length) =>
                    {
                        string path = ClientSandbox.Write(Path.Combine(dir, name), "Maps\\(2)EchoIsles.w3x", opponent, length);
                        Replay replay = new ReplayParser(path).Parse();
                        watcher.GetType().GetMethod("FileCreated", ClientSandbox.Any)
                            .Invoke(watcher, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Created, dir, name) });
                        return replay;
                    };

                    // At 170 000 ms the replay counts as short: it is neither saved nor renamed,
                    // and the file stays where it was written.
                    Replay shortOne = created("LastReplay.w3g", "B", 170000);
                    Assert.False(DataProvider.Instance.IsReplaySaved(shortOne.Hash));
                    Assert.True(File.Exists(shortOne.FileName));

                    // A long replay with any other name is saved but keeps its name, since only
                    // LastReplay.w3g is renamed.
                    Replay other = created("other.w3g", "C", FourMinutes);
                    Assert.True(DataProvider.Instance.IsReplaySaved(other.Hash));
                    Assert.True(File.Exists(other.FileName));

                    // With saving off, the next LastReplay.w3g overwrites the short one and is
                    // renamed but not stored. The folder then holds other.w3g and the renamed
                    // file, two in all.
                    ClientSettings.AutoSaveReplay = false;
                    Replay last = created("LastReplay.w3g", "D", FourMinutes);
                    Assert.False(DataProvider.Instance.IsReplaySaved(last.Hash));
                    Assert.Equal(2, Directory.GetFiles(dir).Length);
                    Assert.False(File.Exists(last.FileName));
                }
            }
        }
    }
}
