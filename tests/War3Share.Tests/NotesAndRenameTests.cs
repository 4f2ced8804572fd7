using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.Controls;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.W3gParser;
using Xunit;

namespace War3Share.Tests
{
    /// <summary>
    /// Settings, database and the settings and PostOffice event sets of a temp folder, restored on
    /// dispose, so handlers the code under test subscribes go with it.
    /// </summary>
    internal sealed class ClientSandbox : IDisposable
    {
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        private static readonly FieldInfo[] Fields =
        {
            typeof(ClientSettings).GetField("manager", Any), typeof(ClientSettings).GetField("eventSet", Any),
            typeof(PostOffice).GetField("events", Any), typeof(DataProvider).GetField("instance", Any)
        };

        private readonly object[] old = Fields.Select(f => f.GetValue(null)).ToArray();

        public readonly string Dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public readonly ConfigManager Settings;

        public ClientSandbox()
        {
            // ReplayStatus follows PostOffice from its static constructor, so it must subscribe to the real set.
            RuntimeHelpers.RunClassConstructor(typeof(ReplayStatus).TypeHandle);
            Directory.CreateDirectory(this.Dir);
            this.Settings = new ConfigManager(Path.Combine(this.Dir, "war3share.settings"));
            object[] fresh = { this.Settings, new EventSet(), new EventSet(), new DataProvider(Path.Combine(this.Dir, "db", "w3sclient.db3")) };
            for (int i = 0; i < Fields.Length; i++)
                Fields[i].SetValue(null, fresh[i]);
        }

        public void Dispose()
        {
            PostOffice.SelectedReplay = null;
            for (int i = 0; i < Fields.Length; i++)
                Fields[i].SetValue(null, this.old[i]);
            Directory.Delete(this.Dir, true);
        }

        /// <summary>
        /// A War3 folder (war3.exe) in the sandbox, set as the War3 path.
        /// </summary>
        public string War3()
        {
            string war3 = Path.Combine(this.Dir, "war3");
            Directory.CreateDirectory(war3);
            File.WriteAllText(Path.Combine(war3, "war3.exe"), "");
            ClientSettings.War3Path = war3;
            return war3;
        }

        public static string Write(string path, string map, string opponent, int length)
        {
            var b = new ReplayBuilder(map, 0x1234, 1, "A");
            b.Player(2, opponent);
            b.Slot(1, 0, 0, 0x41);
            b.Slot(2, 1, 1, 0x42);
            b.TimeSlot(1000, 1);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, b.Build(length));
            return path;
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, Any).GetValue(owner);
        }

        /// <summary>
        /// Runs action and answers the modal dialogs it opens, in turn, with answers; any further
        /// dialog is cancelled.
        /// </summary>
        public static T Answer<T>(Func<T> action, params Action<Form>[] answers)
        {
            var queue = new Queue<Action<Form>>(answers);
            var seen = new HashSet<Form>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in new ArrayList(Application.OpenForms))
                        if (f.Modal && seen.Add(f))
                            (queue.Count > 0 ? queue.Dequeue() : (g => g.DialogResult = DialogResult.Cancel))(f);
                };
                timer.Start();
                T result = action();
                Assert.Empty(queue);
                return result;
            }
        }
    }

    public class NotesAndRenameTests
    {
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
                Func<bool> note = () =>
                {
                    PostOffice.NotifyRequestReplayNoting(replay);
                    return true;
                };

                ClientSandbox.Answer(note, f => f.DialogResult = DialogResult.No);
                Assert.False(DataProvider.Instance.IsReplaySaved(replay.Hash));

                ClientSandbox.Answer(note, f => f.DialogResult = DialogResult.Yes, f =>
                {
                    ClientSandbox.Get<NumericUpDown>(f, "numRating").Value = 4;
                    ClientSandbox.Get<TextBox>(f, "txtTags").Text = "决赛";
                    f.DialogResult = DialogResult.OK;
                });

                Replay reread = new ReplayParser(file).Parse();
                Assert.Equal(new[] { "4", "决赛" }, new[] { reread.CustomData["Rating"], reread.CustomData["Tags"] });
                Assert.Equal(replay.Hash, reread.Hash);
                ReplayInfo info = DataProvider.Instance.GetSavedReplays(0).Single();
                Assert.Equal(new[] { "4", "决赛" }, new[] { info.CustomData["Rating"], info.CustomData["Tags"] });
                Assert.Equal(replay.Hash, saved.Single().Hash);
                Assert.Equal("决赛", PostOffice.SelectedReplay.CustomData["Tags"]);
            }
        }

        [Fact]
        public void NewLastReplayIsSavedAndRenamedOnceTheSettingsTurnItOn()
        {
            using (var box = new ClientSandbox())
            using (var watcher = new ReplayFileWatcher())
            {
                string replays = Path.Combine(box.War3(), "replay");
                new RenameOptions { PlayerTemplate = "<name>", PlayerCat = "+", TeamCat = "_vs_", ReplayTemplate = "<teams>@<map>" }.Save();
                ClientSettings.AutoRenameLastReplay = true;
                ClientSettings.AutoSaveReplay = true;

                ClientSandbox.Write(Path.Combine(replays, "LastReplay.w3g"), "Maps\\(2)EchoIsles.w3x", "B", FourMinutes);
                string renamed = Path.Combine(replays, "A_vs_B@(2)EchoIsles.w3g");
                Stopwatch wait = Stopwatch.StartNew();
                while (!File.Exists(renamed) && wait.Elapsed < TimeSpan.FromSeconds(10))
                    Thread.Sleep(50);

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
                using (var watcher = new ReplayFileWatcher())
                {
                    string dir = Path.Combine(box.Dir, "in");
                    Func<string, string, int, Replay> created = (name, opponent, length) =>
                    {
                        string path = ClientSandbox.Write(Path.Combine(dir, name), "Maps\\(2)EchoIsles.w3x", opponent, length);
                        Replay replay = new ReplayParser(path).Parse();
                        watcher.GetType().GetMethod("FileCreated", ClientSandbox.Any)
                            .Invoke(watcher, new object[] { null, new FileSystemEventArgs(WatcherChangeTypes.Created, dir, name) });
                        return replay;
                    };

                    Replay shortOne = created("LastReplay.w3g", "B", 170000);
                    Assert.False(DataProvider.Instance.IsReplaySaved(shortOne.Hash));
                    Assert.True(File.Exists(shortOne.FileName));

                    Replay other = created("other.w3g", "C", FourMinutes);
                    Assert.True(DataProvider.Instance.IsReplaySaved(other.Hash));
                    Assert.True(File.Exists(other.FileName));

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
