/*
 * Drives the client's main window end to end to check game-version switching, patch download,
 * replay watching and game start. ClientTestBase gives each test its own sandboxed settings, with
 * a war3 folder and a last-dir. It points the server setting at an unreachable address and creates
 * the MainForm only when Main is first read. Menu items are clicked by private field name while a
 * timer closes the message boxes they show and collects their texts. GameTests adds a game folder
 * built by a shell script, patch zips copied in per test, an optional server process, and a
 * war3.log that tests poll to see what was launched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.Controls;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.ShareContext;
using Obmevia.War3Share.W3xParser;
using Xunit;
using static War3Share.Tests.ClientSandbox;

namespace War3Share.Tests
{
    /// <summary>
    /// Settings and database in a temp folder, the main window on demand; message boxes are answered.
    /// </summary>
    public abstract class ClientTestBase : IDisposable
    {
        /// <summary>
        /// Owns the temp folder and settings store; it is disposed last, after the form.
        /// </summary>
        private readonly ClientSandbox sandbox = new ClientSandbox();
        protected readonly string dir;
        private protected readonly ConfigManager settings;
        private MainForm form;

        protected ClientTestBase()
        {
            this.dir = this.sandbox.Dir;
            this.settings = this.sandbox.Settings;
            Directory.CreateDirectory(Path.Combine(this.dir, "war3"));
            this.settings.SetConfig("war3-dir", Path.Combine(this.dir, "war3"));
            this.settings.SetConfig("last-dir", this.dir);
            // Loopback port 1, so server calls reach no server unless a test overwrites this with
            // a real port.
            this.settings.SetConfig("server", "127.0.0.1:1");
        }

        public virtual void Dispose()
        {
            // The window goes first so nothing still uses the settings or database when the
            // sandbox folder is removed.
            if (this.form != null)
                this.form.Dispose();
            this.sandbox.Dispose();
        }

        protected MainForm Main
        {
            get
            {
                // Tests that never read Main never show a window, and the form is built only after
                // the constructor's settings exist, so it reads them.
                if (this.form == null)
                {
                    this.form = new MainForm();
                    this.form.Show();
                }
                return this.form;
            }
        }

        protected T Item<T>(string name)
        {
            // Reads a private MainForm field by name with the Any binding flags. T must match the
            // field's type, or the cast throws.
            return (T)typeof(MainForm).GetField(name, Any).GetValue(this.Main);
        }

        protected List<string> Click(string item)
        {
            // PerformClick runs synchronously inside Answer, so the list holds the text of every
            // box the click handler showed, and is empty if it showed none.
            return Answer(this.Item<ToolStripItem>(item).PerformClick);
        }

        /// <summary>
        /// Runs the action, closing the message boxes it shows; returns their texts.
        /// </summary>
        protected static List<string> Answer(Action action)
        {
            var texts = new List<string>();
            // The tick can fire while action is still blocked, because a shown message box runs a
            // modal loop that keeps dispatching messages. Closing the box ends that loop and lets
            // action continue.
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (s, e) =>
                {
                    // The boxes are matched by type name and copied with ToList first, because
                    // closing them changes Application.OpenForms during the loop.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        // The text is read from the box's private field before Close.
                        texts.Add((string)box.GetType().GetField("msgbox_text", Any).GetValue(box));
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }

    public class GameTests : ClientTestBase
    {
        /// <summary>
        /// Five levels up from the test assembly folder, then stubs.
        /// </summary>
        private static readonly string Stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(GameTests).Assembly.Location), "../../../../../stubs"));
        private readonly string local = Path.Combine(Application.StartupPath, "local");
        /// <summary>
        /// Dispose deletes the local folder only if it did not exist before the test.
        /// </summary>
        private readonly bool hadLocal;
        private Process server;

        public GameTests()
        {
            this.hadLocal = Directory.Exists(this.local);
            // The script takes the war3 folder, 21 and the data folder, where patch zips are later
            // read from. WaitForExit makes sure those files exist before the test body runs.
            Process.Start("bash", string.Format("-c '\"{0}/make-war3.sh\" \"{1}/war3\" 21 \"{1}/data\" >/dev/null'", Stubs, this.dir)).WaitForExit();
        }

        public override void Dispose()
        {
            ReplayStarter.KillWar3Process();
            if (this.server != null)
                this.server.Kill();
            // Resets the static offline flag that the watch test turns on.
            typeof(ClientSettings).GetField("offline", Any).SetValue(null, false);
            base.Dispose();
            // Removes every supported version's patch file, whether LocalPatch copied it or a
            // download wrote it.
            foreach (int v in GameVersion.GetSupportedVersions())
                File.Delete(GameVersion.GetPatchPath(v));
            if (!this.hadLocal)
                Directory.Delete(this.local, true);
        }

        private void LocalPatch(int version)
        {
            // File.Copy throws if the target already exists, so each version can be copied only
            // once per test.
            File.Copy(Path.Combine(this.dir, "data", "gamepatch", version + ".zip"), GameVersion.GetPatchPath(version));
        }

        private string[] War3Log(int lines)
        {
            string log = Path.Combine(this.dir, "war3", "war3.log");
            // Waits until the log has at least the given number of lines. It returns all lines,
            // which may be more.
            PumpUntil(() => File.Exists(log) && File.ReadAllLines(log).Length >= lines);
            return File.ReadAllLines(log);
        }

        [Fact]
        public void VersionChangesWithLocalPatchAndIsRestoredAtExit()
        {
            // Both 20 and 21 are local, so the switch needs no download and the restore to 21 has
            // its patch.
            this.LocalPatch(20);
            this.LocalPatch(21);
            Assert.Equal(new[] { "已经将游戏的版本更改到了1.20" }, this.Click("mnuVer120_Notify"));
            Assert.Equal(20, GameVersion.War3Version);
            Assert.Equal(new[] { "当前的游戏版本已经是1.20了!" }, this.Click("mnuVer120"));

            // RestoreGameVersion is a private static method of Program, invoked with no arguments.
            // It switches to the version chosen in the status panel's combo box.
            this.Item<Control>("statusPanel1").Controls.Find("cmbRestoreVersion", true).OfType<ComboBox>().Single().SelectedItem = "恢复到1.21";
            typeof(Program).GetMethod("RestoreGameVersion", Any).Invoke(null, null);
            Assert.Equal(21, GameVersion.War3Version);
        }

        [Fact]
        public void VersionChangeDownloadsMissingPatchFromServer()
        {
            // Port 0 lets the OS pick a free port; the probe is stopped so the server process can
            // bind it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // The stand-in server says "listening" once it serves.
            this.server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}/War3ShareServer/bin/Release/net48/War3ShareServer.exe\" {1} \"{2}/data\"", Stubs, port, this.dir)) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the server prints its first line.
            this.server.StandardOutput.ReadLine();
            this.settings.SetConfig("server", "127.0.0.1:" + port);

            // Patch 19 is not local, so this click starts a download and shows a single box. The
            // test then waits until the patch context's Downloading flag clears.
            Assert.Contains("正在下载中", this.Click("mnuVer119").Single());
            PumpUntil(() => !GamePatchContext.GetPatchContext(19, false).Downloading);
            Assert.True(File.Exists(GameVersion.GetPatchPath(19)));
            Assert.Equal(new[] { "已经将游戏的版本更改到了1.19" }, this.Click("mnuVer119"));
            Assert.Equal(19, GameVersion.War3Version);
        }

        [Fact]
        public void WatchSetsUpPatchAndMapThenPlaysTheReplayAndTheBatchOneByOne()
        {
            this.LocalPatch(20);
            Map map = Map.Parse(Path.Combine(Path.GetDirectoryName(typeof(GameTests).Assembly.Location), "Data", "zlib.w3x"));
            DataProvider.Instance.SaveMap(map);
            // Registers the map in the cache under version 18, the version its hash is taken for.
            DataProvider.Instance.AddMapCache(18, map.GetHash(18));
            string[] files = new[] { "D", "B", "C" }.Select(name =>
            {
                var b = new ReplayBuilder("Maps\\Test\\t.w3x", (uint)map.GetHash(18), 1, "A");
                b.Player(2, name);
                b.Slot(1, 0, 0, 0x41);
                b.Slot(2, 1, 1, 0x42);
                b.TimeSlot(1000, 1);
                string file = Path.Combine(this.dir, name + ".w3g");
                // D is built for version 18 and B and C for version 20; all three refer to the
                // same map path and hash.
                File.WriteAllBytes(file, b.Build(60000, name == "D" ? 18 : 20));
                return file;
            }).ToArray();
            Button watch = (Button)typeof(ReplayCommandPanel).GetField("btnWatch", Any).GetValue(this.Item<ReplayCommandPanel>("replayCommandPanel1"));

            // Watching B alone switches to version 20, copies the map from the database into
            // war3/Maps/Test, and launches once.
            PostOffice.NotifyOpenFileRequested(files[1]);
            watch.PerformClick();
            Assert.Equal(new[] { "B.w3g" }, this.War3Log(1).Select(Path.GetFileName));
            Assert.Equal(20, GameVersion.War3Version);
            Assert.Equal(map.GetHash(18), Map.Parse(Path.Combine(this.dir, "war3", "Maps", "Test", "t.w3x")).GetHash(18));
            Assert.Single(PostOffice.SelectedReplayInfos);

            // Offline, D (1.18) waits for its patch; once it is there, "next" comes back to it.
            typeof(ClientSettings).GetField("offline", Any).SetValue(null, true);
            PostOffice.SelectedReplayInfos = files.Select(f => (ReplayInfo)new FileReplayInfo(f)).ToList();
            watch.PerformClick();
            Assert.Empty(this.Click("mnuWatchNext"));
            this.LocalPatch(18);
            Assert.Empty(this.Click("mnuWatchNext"));
            Assert.Equal(new[] { "当前没有可观看的录像了." }, this.Click("mnuWatchNext"));
            // Trace: B from the first watch. The batch watch plays B while D waits for its patch,
            // the first next plays C, the second next plays D now that 18 is local, and the third
            // next shows the only box.
            Assert.Equal(new[] { "B.w3g", "B.w3g", "C.w3g", "D.w3g" }, this.War3Log(4).Select(Path.GetFileName));
            Assert.Equal(18, GameVersion.War3Version);
        }

        [Fact]
        public void StartGameClosesTheRunningGameFirstWhenSet()
        {
            // Static settings; the log shows they become the launch arguments "-window -opengl".
            ClientSettings.KillWar3IfRunning = true;
            ClientSettings.WindowMode = true;
            ClientSettings.OpenGLMode = true;
            this.Click("mnuStartGame");
            Process[] running = null;
            // Captures the processes started by the first click, so the test can check after the
            // second start that they have exited.
            PumpUntil(() => (running = Process.GetProcessesByName("war3")).Length > 0);

            this.Click("mnuStartGame_Notify");
            Assert.Equal(new[] { "-window -opengl", "-window -opengl" }, this.War3Log(2));
            Assert.All(running, p => Assert.True(p.HasExited));
        }
    }
}
