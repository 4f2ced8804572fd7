/*
 * Exercises map sharing between the client and a server. It covers uploading a replay's local map,
 * downloading the maps a replay needs, bad map data or answers from the server, and the map
 * manager dialog. Each test gets a ClientSandbox with an empty game.dll in its war3 folder and a
 * shown StatusPanel. The tooltip on the panel's map label reports the outcome. A test may also
 * start a server process on a free loopback port, serving a data/maps folder. Map work runs
 * through TaskManager, so tests wait with PumpUntilIdle before asserting. Dispose kills the server
 * and clears the static map and patch context dictionaries, so no context carries over to the next
 * test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using Obmevia.War3Share.Client;
using Obmevia.War3Share.Client.Controls;
using Obmevia.War3Share.Client.DAL;
using Obmevia.War3Share.Client.Dialogs;
using Obmevia.War3Share.Client.ShareContext;
using Obmevia.War3Share.W3gParser;
using Obmevia.War3Share.W3xParser;
using Xunit;
using static War3Share.Tests.ClientSandbox;

namespace War3Share.Tests
{
    public class MapSharingTests : IDisposable
    {
        /// <summary>
        /// The static DataProvider singleton field; the upload test swaps it to act as a second
        /// client with its own database.
        /// </summary>
        private static readonly FieldInfo provider = typeof(DataProvider).GetField("instance", Any);

        private readonly ClientSandbox sandbox = new ClientSandbox();
        private readonly string dir;
        private readonly string mapFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "zlib.w3x");
        private readonly long hash;
        private readonly Form form = new Form();
        private readonly StatusPanel panel;
        private Process server;

        public MapSharingTests()
        {
            this.dir = this.sandbox.Dir;
            // The fixture map's hash under version 18, used for every replay and cache lookup
            // below.
            this.hash = new Map(this.mapFile).GetHash(18);
            File.WriteAllText(Path.Combine(this.sandbox.War3(), "game.dll"), "");
            this.panel = new StatusPanel();
            this.form.Controls.Add(this.panel);
            this.form.Show();
        }

        public void Dispose()
        {
            this.form.Dispose();
            if (this.server != null)
                this.server.Kill();
            ((IDictionary)typeof(MapContext).GetField("maps", Any).GetValue(null)).Clear();
            ((IDictionary)typeof(GamePatchContext).GetField("patches", Any).GetValue(null)).Clear();
            this.sandbox.Dispose();
        }

        /// <summary>
        /// The stand-in server (built beside this test project) on a free 127.0.0.1 port, holding the given maps.
        /// </summary>
        private void StartServer(params string[] maps)
        {
            string data = Path.Combine(this.dir, "data");
            // The maps folder is created even when no map is given, so the server starts with an
            // empty list.
            Directory.CreateDirectory(Path.Combine(data, "maps"));
            foreach (string map in maps)
                File.Copy(map, Path.Combine(data, "maps", Path.GetFileName(map)));
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string bin = Path.GetDirectoryName(typeof(MapSharingTests).Assembly.Location);
            // Five levels up to stubs, then the server built in the same configuration folder as
            // this test assembly. The name of the assembly folder's parent decides which one.
            string exe = Path.Combine(bin, "..", "..", "..", "..", "..", "stubs", "War3ShareServer", "bin",
                Path.GetFileName(Path.GetDirectoryName(bin)), "net48", "War3ShareServer.exe");
            this.server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" {1} \"{2}\"", exe, port, data))
                { UseShellExecute = false, RedirectStandardOutput = true });
            // "listening on ..." once it answers
            this.server.StandardOutput.ReadLine();
            this.sandbox.Settings.SetConfig("server", "127.0.0.1:" + port);
        }

        private Replay WriteReplay(string mapPath)
        {
            // A replay naming the given map path and this map's hash, with one slot, always
            // written to r.w3g and parsed back.
            var b = new ReplayBuilder(mapPath, (uint)this.hash, 1, "A");
            b.Slot(1, 0, 0, 0x41);
            string path = Path.Combine(this.dir, "r.w3g");
            File.WriteAllBytes(path, b.Build(60000));
            return new ReplayParser(path).Parse();
        }

        private static void PumpUntilIdle()
        {
            // Idle means no running task and an empty queue.
            PumpUntil(() => TaskManager.Instance.CurrentTask == null && TaskManager.Instance.GetReadOnlyTasks().Count == 0);
        }

        private string MapTip()
        {
            // Reads the tooltip set on the panel's lblMap label.
            return Get<ToolTip>(this.panel, "toolTip1").GetToolTip(Get<Label>(this.panel, "lblMap"));
        }

        /// <summary>
        /// Answers the next modal dialogs (message boxes, file and folder dialogs) in turn.
        /// </summary>
        private static void Answer(params DialogResult[] results)
        {
            // Returns at once, so it must be called before the action that opens the dialogs. Each
            // tick answers at most one modal form.
            var queue = new Queue<DialogResult>(results);
            var timer = new Timer { Interval = 100 };
            Form last = null;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Modal && f != last)
                    {
                        // Remembers the form, so a dialog that is still closing is not answered
                        // twice on the next tick.
                        last = f;
                        DialogResult result = queue.Dequeue();
                        // Clicking AcceptButton runs the dialog's own accept code, which setting
                        // DialogResult alone would skip.
                        if (result == DialogResult.OK && f.AcceptButton != null)
                            f.AcceptButton.PerformClick();
                        else
                            f.DialogResult = result;
                        // The timer stops once every result is used.
                        if (queue.Count == 0)
                            timer.Dispose();
                        return;
                    }
                }
            };
            timer.Start();
        }

        [Fact]
        public void SelectedReplayUploadsItsLocalMapAndAnotherClientDownloadsIt()
        {
            this.StartServer();
            string local = Path.Combine(this.dir, "war3", "Maps", "Share", "Test.w3x");
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            File.Copy(this.mapFile, local);
            Replay replay = this.WriteReplay("Maps\\Share\\Test.w3x");

            // Setting the selection starts the map check. The map is local and the server holds
            // none, so it is uploaded.
            PostOffice.SelectedReplay = replay;
            PumpUntilIdle();
            Assert.Equal("已经上传了所需地图Test", this.MapTip());

            // A client without the map starts: the server's map list, then the selection downloads it.
            File.Delete(local);
            ((IDictionary)typeof(MapContext).GetField("maps", Any).GetValue(null)).Clear();
            // A new database file replaces the singleton, so this client has no maps stored.
            provider.SetValue(null, new DataProvider(Path.Combine(this.dir, "b.db3")));
            DateTime start = DateTime.Now.AddSeconds(-1);
            // Private static Program method that fetches the server's map list into the cache.
            typeof(Program).GetMethod("RefreshMapList", Any).Invoke(null, null);
            PumpUntilIdle();
            Assert.True(DataProvider.Instance.IsMapInCache(18, this.hash));
            Assert.True(ClientSettings.LastMapListCheckTime >= start);

            PostOffice.SelectedReplay = replay;
            PumpUntilIdle();
            Assert.Equal("已经下载了所需地图Test", this.MapTip());
            // Setup must succeed and put the downloaded map at the replay's path with the original
            // bytes.
            Assert.True(MapContext.GetMapContext(replay.GetMapKey(), "Test", replay.Map.Path, true).Setup());
            Assert.Equal(File.ReadAllBytes(this.mapFile), File.ReadAllBytes(local));
        }

        [Fact]
        public void DownloadMenuFetchesTheMapUnderItsStorageVersion()
        {
            this.StartServer(this.mapFile);
            Replay replay = this.WriteReplay("Maps\\Test.w3x");
            PostOffice.SelectedReplayInfos = new List<ReplayInfo> { new FileReplayInfo(replay.FileName) };

            // One OK for the dialog the download request shows.
            Answer(DialogResult.OK);
            PostOffice.NotifyRequestDownloadMapsAndPatches();
            PumpUntilIdle();

            // Stored under 18, the storage version the hash belongs to.
            Assert.True(DataProvider.Instance.MapExists(18, this.hash));
        }

        [Fact]
        public void UnreadableMapFromTheServerIsADownloadError()
        {
            this.StartServer(this.mapFile);
            // The server's copy is replaced with text, so the downloaded data cannot be parsed.
            File.WriteAllText(Path.Combine(this.dir, "data", "maps", "zlib.w3x"), "no map");

            PostOffice.SelectedReplay = this.WriteReplay("Maps\\Test.w3x");
            PumpUntilIdle();

            Assert.Equal("地图下载出错", this.MapTip());
        }

        [Fact]
        public void ServerAnswerThatIsNeitherTrueNorFalseCountsAsAMissingMap()
        {
            var listener = new HttpListener();
            try
            {
                this.sandbox.Settings.SetConfig("server", Serve(listener, () => "busy"));
                PostOffice.SelectedReplay = this.WriteReplay("Maps\\Test.w3x");
                PumpUntilIdle();
                // The "busy" answer puts the map in the missed cache, as a map missing on the
                // server would be.
                Assert.True(DataProvider.Instance.IsMapInMissedCache(18, this.hash));
                Assert.StartsWith("本地和服务器上都不存在所需地图", this.MapTip());
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void MapManageFormAddsFolderSkippingNonMapsExportsDeletesAndAddsMap()
        {
            string input = Path.Combine(this.dir, "in");
            Directory.CreateDirectory(Path.Combine(input, "sub"));
            File.Copy(this.mapFile, Path.Combine(input, "sub", "a.w3x"));
            // Not a valid map, so the folder scan must skip it, while a.w3x is found in the
            // subfolder.
            File.WriteAllText(Path.Combine(input, "b.w3m"), "no map");
            string output = Path.Combine(this.dir, "out");
            Directory.CreateDirectory(output);
            using (var manage = new MapManageForm())
            {
                manage.Show();
                var grid = Get<DataGridView>(manage, "mapGrid");
                var folder = Get<FolderBrowserDialog>(manage, "folderBrowserDialog1");

                folder.SelectedPath = input;
                Answer(DialogResult.OK);
                Click(manage, "btnAppendDir_Click");
                // Adding a folder disables the form until it finishes.
                PumpUntil(() => manage.Enabled);
                Assert.Equal("Test Map", grid.Rows[0].Cells["地图名称"].Value);
                Assert.Equal("当前共有1张地图", Get<Label>(manage, "lblMessage").Text);

                grid.Rows[0].Selected = true;
                folder.SelectedPath = output;
                Answer(DialogResult.OK);
                Click(manage, "btnExport_Click");
                // The export file is named after the map, not the source file.
                Assert.Equal(File.ReadAllBytes(this.mapFile), File.ReadAllBytes(Path.Combine(output, "Test Map.w3x")));

                // Yes confirms the delete.
                Answer(DialogResult.Yes);
                Click(manage, "btnDelete_Click");
                Assert.Empty(grid.Rows);

                Get<OpenFileDialog>(manage, "openFileDialog1").FileName = Path.Combine(output, "Test Map.w3x");
                // Two OKs: the file dialog, then one more dialog the add shows.
                Answer(DialogResult.OK, DialogResult.OK);
                Click(manage, "btnAppendMap_Click");
                Assert.Single(grid.Rows);
            }
            // The map added back is still in the database after the form is disposed.
            Assert.True(DataProvider.Instance.MapExists(18, this.hash));
        }
    }
}
